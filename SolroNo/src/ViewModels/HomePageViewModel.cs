/*
 * Shows the current case's company and main goal and renders a wheel diagram for a WebView. The
 * wheel comes from an embedded HTML resource that is parsed as XML. When a case is set, its
 * quadrants and sections are first filled with grey and then the case's segments are filled with
 * the case colour. The edited document is written to a memory stream, read back as text and
 * wrapped in an HtmlWebViewSource. The three commands open the profile, quiz and compass pages.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Extensions;
using SolroNo.Models;
using Xamarin.Forms;
using SolroNo.Helpers;

namespace SolroNo.ViewModels
{
    public class HomePageViewModel : ViewModelBase
    {
        private Case currentCase;
        private DelegateCommand profileCommand;
        private DelegateCommand quizCommand;
        private DelegateCommand compassCommand;
        private HtmlWebViewSource htmlSource;
        private string companyName;
        private int goalNumber;
        
        /// <summary>
        /// Each quadrant id and its three sections ("q1-s1" to "q1-s3") receive the same grey fill,
        /// which forms the base under any highlights.
        /// </summary>
        private readonly Dictionary<string, string> quadrantColors = new Dictionary<string, string>
        {
            {"q1", "#b4b3b4"},
            {"q2", "#4c4c4c"},
            {"q3", "#d0d0d0"},
            {"q4", "#7d7d7d"}
        };

        public HomePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            ProfileCommand = new DelegateCommand(Profile);
            QuizCommand = new DelegateCommand(Quiz);
            CompassCommand = new DelegateCommand(CompassAbout);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            var mode = parameters.GetNavigationMode();

            // Without this key, currentCase keeps its previous value, which is null on a new
            // instance, and the wheel is drawn uncoloured.
            if (parameters.ContainsKey("currentCase"))
            {
                currentCase = (Case) parameters["currentCase"];

                CompanyName = currentCase.Company;
                GoalNumber = currentCase.MainGoal;
            }

            // currentCase is assigned above before the wheel is built, because GenerateSvg reads
            // it on a background thread.
            if (mode == NavigationMode.New)
            {
                UpdateWheelHtmlSource();
            }
        }

        public DelegateCommand ProfileCommand
        {
            get => profileCommand;
            set
            {
                if (Equals(ProfileCommand, value))
                {
                    return;
                }

                profileCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand QuizCommand
        {
            get => quizCommand;
            set
            {
                if (Equals(QuizCommand, value))
                {
                    return;
                }

                quizCommand = value;
                OnPropertyChanged();
            }
        }
        
        public DelegateCommand CompassCommand
        {
            get => compassCommand;
            set
            {
                if (Equals(CompassCommand, value))
                {
                    return;
                }

                compassCommand = value;
                OnPropertyChanged();
            }
        }

        public HtmlWebViewSource HtmlSource
        {
            get => htmlSource;
            set
            {
                if (Equals(HtmlSource, value))
                {
                    return;
                }

                htmlSource = value;
                OnPropertyChanged();
            }
        }
        
        public string CompanyName
        {
            get => companyName;
            set
            {
                if (string.Equals(CompanyName, value))
                {
                    return;
                }

                companyName = value;
                OnPropertyChanged();
            }
        }
        
        public int GoalNumber
        {
            get => goalNumber;
            set
            {
                if (GoalNumber == value)
                {
                    return;
                }

                goalNumber = value;
                OnPropertyChanged();
            }
        }

        private async void UpdateWheelHtmlSource()
        {
            var stream = await GenerateSvg();

            var sr = new StreamReader(stream);

            // Saving left the memory stream positioned at its end. Rewinding it is required, or
            // ReadToEndAsync would return an empty string.
            stream.Position = 0L;
            sr.DiscardBufferedData();

            var html = await sr.ReadToEndAsync();

            // Assigned after the await resumes, which is on the calling context when this is
            // started from the UI thread.
            HtmlSource = new HtmlWebViewSource
            {
                Html = html
            };
        }

        private Task<Stream> GenerateSvg()
        {
            // The document is loaded and edited on a thread-pool thread, and the finished stream
            // is handed back through the completion source.
            var tcs = new TaskCompletionSource<Stream>();
            
            Task.Run(() =>
            {
                // XDocument.Load needs the HTML resource to be well-formed XML.
                var document = XDocument.Load(EmbeddedResourceHelper.FromResources("wheel_new.html"));

                if (currentCase != null)
                {
                    // The quadrants are coloured before the highlights are applied, so highlighted
                    // sections overwrite the grey rather than the other way round.
                    UpdateWheelColors(document);
                    HighlightRelatedSegments(document);
                }

                var stream = new MemoryStream();
                document.Save(stream);
                tcs.SetResult(stream);
            });

            return tcs.Task;
        }

        private void UpdateWheelColors(XDocument document)
        {
            foreach (var pair in quadrantColors)
            {
                var quadrantId = pair.Key;
                var value = pair.Value;

                var quadrantElement = document.FindElementById(quadrantId);
                quadrantElement?.SetAttributeValue(XName.Get("style"), "fill:" + value);

                // The values i = 0, 1 and 2 give section ids such as "q2-s1", "q2-s2" and "q2-s3".
                // The ?. skips ids that the document does not contain.
                for (var i = 0; i < 3; i++)
                {
                    var sectionId = $"{quadrantId}-s{i + 1}";

                    var sectionElement = document.FindElementById(sectionId);
                    sectionElement?.SetAttributeValue(XName.Get("style"), "fill:" + value);
                }
            }
        }

        private void HighlightRelatedSegments(XDocument document)
        {
            // Segments 1 to 12 are numbered starting from quadrant q2 and wrap round to q1, three
            // sections per quadrant. For example, segment 5 maps to "q3-s2" and segment 11 maps to
            // "q1-s2".
            var sections = new Dictionary<int, string>()
            {
                {1, "q2-s1"},
                {2, "q2-s2"},
                {3, "q2-s3"},
                {4, "q3-s1"},
                {5, "q3-s2"},
                {6, "q3-s3"},
                {7, "q4-s1"},
                {8, "q4-s2"},
                {9, "q4-s3"},
                {10, "q1-s1"},
                {11, "q1-s2"},
                {12, "q1-s3"}
            };

            foreach (var segment in currentCase.Segments)
            {
                // A segment number outside 1 to 12 makes this indexer throw KeyNotFoundException.
                var sectionId = sections[segment];
                // Every highlighted segment uses the single colour of the case.
                var color = currentCase.Color;

                var sectionElement = document.FindElementById(sectionId);
                sectionElement?.SetAttributeValue(XName.Get("style"), "fill:" + color);
            }
        }
        
        private async void Profile()
        {
            await NavigationService.NavigateAsync("ProfilePage");
        }

        private void Quiz()
        {
            // The navigation task is not awaited, so Quiz returns before navigation completes.
            NavigationService.NavigateAsync("QuizPage");
        }

        private async void CompassAbout()
        {
            await NavigationService.NavigateAsync("CompassAboutPage");
        }
    }
}
