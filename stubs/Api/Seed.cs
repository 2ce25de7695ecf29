// Stands in for the app's backend and its sign-in service, which can't be had here: the content
// the backend would hold (goals, cases, quiz, dilemmas, maturity areas), read from seed.json, which
// is embedded so that an in-process start finds it too.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolroNo.Api
{
    /// <summary>
    /// The content of seed.json. Goal targets and facts and case contents are kept as JSON arrays
    /// and sent as the JSON strings the app parses.
    /// </summary>
    public sealed class Seed
    {
        public List<SeedGoal> Goals { get; set; }
        public List<SeedCase> Cases { get; set; }
        public SeedQuiz Quiz { get; set; }
        public List<SeedDilemmaSubject> Dilemmas { get; set; }
        public List<SeedArea> Areas { get; set; }

        public static Seed Load()
        {
            using (var stream = typeof(Seed).Assembly.GetManifestResourceStream("SolroNo.Api.seed.json"))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<Seed>(reader.ReadToEnd());
            }
        }
    }

    /// <summary>
    /// One of the 17 goals; its number is also its id.
    /// </summary>
    public sealed class SeedGoal
    {
        public int Number { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Color { get; set; }
        public string Overview { get; set; }
        public string Url { get; set; }
        public JArray Targets { get; set; }
        public JArray Facts { get; set; }
    }

    /// <summary>
    /// A business case: Content and Content2 are arrays of {"Title", "Details": [...]}.
    /// </summary>
    public sealed class SeedCase
    {
        public long Id { get; set; }
        public string Company { get; set; }
        public string Tagline { get; set; }
        public string Color { get; set; }
        public int MainGoal { get; set; }
        public int[] Goals { get; set; }
        public int[] Segments { get; set; }
        public string PdfPath { get; set; }
        public JArray Content { get; set; }
        public JArray Content2 { get; set; }
    }

    /// <summary>
    /// The one true/false question set.
    /// </summary>
    public sealed class SeedQuiz
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Remarks { get; set; }
        public List<SeedQuestion> Questions { get; set; }
    }

    /// <summary>
    /// A true/false statement, its right answer and the explanation shown after it.
    /// </summary>
    public sealed class SeedQuestion
    {
        public long Id { get; set; }
        public string Question { get; set; }
        public bool Answer { get; set; }
        public string Explanation { get; set; }
    }

    /// <summary>
    /// A dilemma subject and its options.
    /// </summary>
    public sealed class SeedDilemmaSubject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Question { get; set; }
        public List<SeedDilemma> Dilemmas { get; set; }
    }

    /// <summary>
    /// One option of a dilemma subject; ids are unique over all subjects.
    /// </summary>
    public sealed class SeedDilemma
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int Score { get; set; }
    }

    /// <summary>
    /// A maturity area: questions from most to least mature, and Feedback[level] for the levels 0..5.
    /// </summary>
    public sealed class SeedArea
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<SeedAreaQuestion> Questions { get; set; }
        public string[] Feedback { get; set; }
    }

    /// <summary>
    /// A maturity question; answering yes gives the area its points (5 down to 1).
    /// </summary>
    public sealed class SeedAreaQuestion
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public int Points { get; set; }
    }
}
