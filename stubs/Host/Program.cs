// The program's start: runs the app on the stand-in phone and its text screen. Commands, one a
// line: tap N, type N text, back, pull, quit.
using System;
using System.Threading.Tasks;

namespace SolroNo.Host
{
    public static class Program
    {
        public static async Task Main()
        {
            var phone = await Phone.StartAsync();
            phone.Message += Console.WriteLine;
            Console.WriteLine(await phone.ShowAsync());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (words.Length > 0 ? words[0] : "")
                    {
                        case "tap" when words.Length == 2:
                            await phone.TapAsync(int.Parse(words[1]));
                            break;
                        case "type" when words.Length >= 2:
                            await phone.TypeAsync(int.Parse(words[1]), words.Length == 3 ? words[2] : "");
                            break;
                        case "back":
                            await phone.BackAsync();
                            break;
                        case "pull":
                            await phone.PullAsync();
                            break;
                        case "quit":
                            phone.Dispose();
                            return;
                        default:
                            Console.WriteLine("Commands: tap N, type N text, back, pull, quit");
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                Console.WriteLine(await phone.ShowAsync());
            }
        }
    }
}
