/*
 * Loads the list of legal contract entries from an embedded JSON resource and exposes it as Items.
 * Each entry gets a 1-based display number. The parsing runs on a background thread, and the
 * result is assigned once, on the first navigation to the page.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Navigation;
using SolroNo.Helpers;

namespace SolroNo.ViewModels
{
    public class LegalContractPageViewModel : ViewModelBase
    {
        private List<Item> items;
        
        public LegalContractPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }
        
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Loaded only on a fresh navigation, so going back to the page keeps the existing
                // list.
                LoadContent();
            }
        }

        private async void LoadContent()
        {
            // Parsing runs off the UI thread, and Items is then assigned back on the UI thread.
            Items = await Task.Run(() =>
            {
                var list = Deserialize<List<Item>>(EmbeddedResourceHelper.FromResources("legal_contracts.json"));

                // Select's index starts at 0, so adding 1 makes the first entry show 1. Every
                // entry is copied into a new Item, so any Index present in the JSON is replaced.
                return list.Select((obj, index) => new Item
                {
                    Index = index + 1,
                    Title = obj.Title,
                    SectionList = obj.SectionList
                }).ToList();
            });
        }
        
        public List<Item> Items
        {
            get => items;
            set
            {
                if (Equals(Items, value))
                {
                    return;
                }

                items = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Disposing the readers also closes the passed stream, so the caller must not use it
        /// afterwards. Deserialization uses Json.NET's default settings.
        /// </summary>
        internal static TModel Deserialize<TModel>(Stream stream)
        {
            using (var streamReader = new StreamReader(stream))
            {
                using (var jsonReader = new JsonTextReader(streamReader))
                {
                    return JsonSerializer.CreateDefault().Deserialize<TModel>(jsonReader);
                }
            }
        }
        
        /// <summary>
        /// The shape of one JSON entry, with Title and SectionList. Index is filled in by
        /// LoadContent, not read from the file.
        /// </summary>
        public class Item
        {
            public int Index { get; set; }
            
            public string Title { get; set; }

            public List<SectionModel> SectionList { get; set; }
        }
        
        public class SectionModel
        {
            public string Section { get; set; }

            public string Content { get; set; }
        }
    }
}
