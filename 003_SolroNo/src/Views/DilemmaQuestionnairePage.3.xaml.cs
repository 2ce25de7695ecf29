using Newtonsoft.Json;
using Prism.Navigation;
using SolroNo.Controls;
using SolroNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using res = SolroNo.Resources;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DilemmaQuestionnairePage : BasePage
    {
        DilemmaQuestionnairePageViewModel viewModel;
        public DilemmaQuestionnairePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only a positive participant Id is stored and forwarded; a missing view model,
            // questionnaire or participant, or an Id of zero or less, leaves the parameters
            // untouched.
            if (viewModel?.QuestionnaireViewModel?.Participant?.Id > 0)
            {
                viewModel.GlobalGoalsApp.ParticipantId = viewModel.QuestionnaireViewModel.Participant.Id;
                viewModel.QuestionnaireViewModel.SaveParticipantId();
                // The Id is added to the outgoing parameters, so the page being navigated to can
                // read it under Constants.ParticipantId.
                parameters.Add(Constants.ParticipantId, viewModel.QuestionnaireViewModel.Participant.Id);
            }
            base.OnNavigatedFrom(parameters);
        }


        protected override void OnBindingContextChanged()
        {
            if (BindingContext != null)
            {
                viewModel = BindingContext as DilemmaQuestionnairePageViewModel;
                // The PropertyChanged handler is attached only when a question is already present;
                // a context that arrives without one never gets a handler, so later updates are
                // not picked up.
                if (viewModel.DilemmaQuestion == null)
                {
                    return;
                }
                UpdateView(viewModel.DilemmaQuestion);
                // Any property change rebuilds every tab, not just changes to DilemmaQuestion.
                // Each new binding context adds another handler, and the old ones are never
                // removed.
                viewModel.PropertyChanged += (s, e) =>
                {
                    if (viewModel.DilemmaQuestion != null)
                    {
                        UpdateView(viewModel.DilemmaQuestion);
                    }
                };
            }
            base.OnBindingContextChanged();
        }

        void UpdateView(Models.UI.DilemmaQuestion dilemmaQuestion)
        {
            // Tabs are rebuilt from scratch on every update, so stale answers from the previous
            // question never stay on screen.
            contents.Children.Clear();
            for (int i = 0; i < dilemmaQuestion.Answers.Count; i++)
            {
                Models.UI.DilemmaQuestionAnswer element = dilemmaQuestion.Answers[i];
                var TabGrid = new Grid
                {
                    BindingContext = element,
                    Margin = new Thickness(3, 0),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Children =
                    {
                        new Frame
                        {
                            Margin = new Thickness(5,8,5,0),
                            Padding =new Thickness(15,1,15,0),
                            BackgroundColor = element.Color,
                            CornerRadius = 18,
                            HasShadow = false,
                            HeightRequest = 45,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            Content = new Label
                            {
                                FontSize = (double)Application.Current.Resources["FontSizeSmall"],
                                HorizontalTextAlignment = TextAlignment.Start,
                                TextColor = Color.White,
                                VerticalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                            }.Bind(Label.TextProperty, nameof(Models.UI.DilemmaQuestionAnswer.Name))
                        },
                        new Image
                        {
                            Margin = new  Thickness(25,0,0,0),
                            Source = res.Images.IcStepsCheck,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions =LayoutOptions.Start
                        }.Bind(IsVisibleProperty,nameof(Models.UI.DilemmaQuestionAnswer.IsCompleted)),

                        
                    }
                };
                contents.Children.Add(TabGrid);
            }
            // A finished questionnaire shows the result content in place of the next button.
            // Without a questionnaire view model, the next-button branch runs even when IsFinished
            // is true.
            if (dilemmaQuestion.IsFinished && viewModel.QuestionnaireViewModel != null){
                var result = new ResultDilemmaQuestionnairePage();
                var vmQ = new ViewModelQ(viewModel.QuestionnaireViewModel,"LogicQuestionnaireDilemma");
                result.BindingContext = vmQ;
                contents.Children.Add(result.Content);
                // Executing NextCommand immediately advances the result view model as soon as it
                // is shown, without waiting for user input.
                vmQ.NextCommand?.Execute(null);
            }
            else {
                NextFrame.IsEnabled = dilemmaQuestion.IsEnabledNext;
                if (NextFrame.IsEnabled)
                {
                    // Old recognizers are cleared first; otherwise each rebuild would stack
                    // another tap handler and one tap would run GoNextCommand several times.
                    NextFrame.GestureRecognizers.Clear();
                    var Tap = new TapGestureRecognizer();
                    // The three handlers run in the order they were added: darken, run the
                    // command, then restore the lighter colour.
                    Tap.Tapped += (s, e) => NextFrame.BackgroundColor = Color.FromHex("#FB8718");
                    Tap.Tapped += (s, e) => dilemmaQuestion.GoNextCommand?.Execute(null);
                    Tap.Tapped += (s, e) => NextFrame.BackgroundColor = Color.FromHex("#FAA755");
                    NextFrame.GestureRecognizers.Add(Tap);
                }
                else
                {
                    NextFrame.GestureRecognizers.Clear();
                }
                NextResultFrame.IsVisible = false;
            }
        }
    }
}
