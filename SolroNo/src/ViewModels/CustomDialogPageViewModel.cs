/*
 * Drives a popup that shows a title and message with Close, Yes and No buttons, and reports the
 * user's choice back to whoever opened it. The opener passes a TaskCompletionSource<bool> in the
 * navigation parameters and waits on its task. OnNavigatingTo stores that task source together
 * with the text and flags, and each button handler closes the popup and then completes it. The
 * three handlers share one guard, so only one tap is handled at a time.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace SolroNo.ViewModels
{
	public class CustomDialogPageViewModel : ViewModelBase
	{
		public CustomDialogPageViewModel(
			INavigationService navigationService) : base(navigationService)
		{
			CloseCommand = new DelegateCommand(Close);
			NoCommand = new DelegateCommand(No);
			YesCommand = new DelegateCommand(Yes);
		}

		private DelegateCommand closeCommand;
		public DelegateCommand CloseCommand
		{
			get => closeCommand;
			set
			{
				if (Equals(closeCommand, value))
					return;

				closeCommand = value;
				OnPropertyChanged();
			}
		}

		private DelegateCommand noCommand;
		public DelegateCommand NoCommand
		{
			get => noCommand;
			set
			{
				if (Equals(noCommand, value))
					return;

				noCommand = value;
				OnPropertyChanged();
			}
		}

		private DelegateCommand yesCommand;
		public DelegateCommand YesCommand
		{
			get => yesCommand;
			set
			{
				if (Equals(yesCommand, value))
					return;

				yesCommand = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The three button backgrounds are bound separately, so that only the tapped button turns
		/// grey before it goes back to Transparent.
		/// </summary>
		private Color closeBackgroundColor;
		public Color CloseBackgroundColor
		{
			get => closeBackgroundColor;
			set
			{
				if (closeBackgroundColor == value)
					return;

				closeBackgroundColor = value;
				OnPropertyChanged();
			}
		}

		private Color noBackgroundColor;
		public Color NoBackgroundColor
		{
			get => noBackgroundColor;
			set
			{
				if (noBackgroundColor == value)
					return;

				noBackgroundColor = value;
				OnPropertyChanged();
			}
		}

		private Color yesBackgroundColor;
		public Color YesBackgroundColor
		{
			get => yesBackgroundColor;
			set
			{
				if (yesBackgroundColor == value)
					return;

				yesBackgroundColor = value;
				OnPropertyChanged();
			}
		}

		private bool isYesOrNo;
		public bool IsYesOrNo
		{
			get => isYesOrNo;
			set
			{
				if (isYesOrNo == value)
					return;

				isYesOrNo = value;
				OnPropertyChanged();
			}
		}

		private string message;
		public string Message
		{
			get => message;
			set
			{
				if (string.Equals(message, value, StringComparison.Ordinal))
					return;

				message = value;
				OnPropertyChanged();
			}
		}

		private bool noCancel;
		/// <summary>
		/// The opener's completion source, which stays null if none was passed; the handlers then
		/// just close the popup. TrySetResult is used, so only the first result counts and later
		/// attempts do not throw.
		/// </summary>
		private TaskCompletionSource<bool> tcs;

		/// <summary>
		/// Missing keys keep whatever value the field already had; the casts throw if a value has a
		/// different type.
		/// </summary>
		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			if (parameters.ContainsKey("title"))
			{
				Title = (string)parameters["title"];
			}

			if (parameters.ContainsKey("message"))
			{
				Message = (string)parameters["message"];
			}

			if (parameters.ContainsKey("isYesOrNo"))
			{
				IsYesOrNo = (bool)parameters["isYesOrNo"];
			}

			if (parameters.ContainsKey("noCancel"))
			{
				noCancel = (bool)parameters["noCancel"];
			}

			if (parameters.ContainsKey("tcs"))
			{
				tcs = (TaskCompletionSource<bool>)parameters["tcs"];
			}
		}

		/// <summary>
		/// The button flashes grey for 150 ms as tap feedback, then the popup closes. The result is
		/// set after GoBackAsync, so the waiting caller resumes only once the popup is gone.
		/// While one button's tap runs, the other buttons are ignored too. Closing counts as true,
		/// the same as Yes.
		/// </summary>
		async void Close()
		{
			if (CloseCommand.IsActive || YesCommand.IsActive || NoCommand.IsActive)
				return;

			CloseCommand.IsActive = true;

			CloseBackgroundColor = Color.FromHex("#eeeeee");
			await Task.Delay(150);
			CloseBackgroundColor = Color.Transparent;

			await NavigationService.GoBackAsync();
			tcs?.TrySetResult(true);
			CloseCommand.IsActive = false;
		}

		/// <summary>
		/// Identical to Close except for which command and background it uses; both report true.
		/// </summary>
		async void Yes()
		{
			if (CloseCommand.IsActive || YesCommand.IsActive || NoCommand.IsActive)
				return;

			YesCommand.IsActive = true;

			YesBackgroundColor = Color.FromHex("#eeeeee");
			await Task.Delay(150);
			YesBackgroundColor = Color.Transparent;

			await NavigationService.GoBackAsync();
			tcs?.TrySetResult(true);
			YesCommand.IsActive = false;
		}

		/// <summary>
		/// The only handler that reports false, so a caller that waits on the task can treat false
		/// as a refusal.
		/// </summary>
		async void No()
		{
			if (CloseCommand.IsActive || YesCommand.IsActive || NoCommand.IsActive)
				return;

			NoCommand.IsActive = true;

			NoBackgroundColor = Color.FromHex("#eeeeee");
			await Task.Delay(150);
			NoBackgroundColor = Color.Transparent;

			await NavigationService.GoBackAsync();
			tcs?.TrySetResult(false);
			NoCommand.IsActive = false;
		}
	}
}
