/*
 * Turns command error statuses, warnings and exceptions into user decisions by showing dialogs on
 * the given page. Dialogs run on the UI thread through Device.BeginInvokeOnMainThread and hand
 * back a Decision through a TaskCompletionSource. The calling thread blocks on
 * GetAwaiter().GetResult() until the user answers. These hooks therefore must not be called on the
 * main thread, or the queued dialog can never run. A WriteException is treated as a lost modem
 * connection and offers to reconnect.
 */
using System;
using System.Threading.Tasks;
using Hart.Universal.Extensions;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Domain;
using SmartDeviceCommunicator.Pages;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Runner
{
	public class CustomSingleCommandRunner : SingleCommandRunner
	{
		private readonly Page _parentActivity;


		public CustomSingleCommandRunner(Page parentActivity)
		{
			_parentActivity = parentActivity;
		}

		protected override Decision OnError(ICommand command)
		{
			// The status text becomes the dialog message, and the user's choice is the Decision
			// returned to SingleCommandRunner.
			return AskUser(command.Status.ToString()).GetAwaiter().GetResult();
		}

		protected override Decision OnWarning(ICommand command)
		{
			return AskUser(command.Status.ToString()).GetAwaiter().GetResult();
		}

		protected override Decision OnException(Exception exception, ICommand command)
		{
            // Only WriteException leads to the reconnect dialog; any other exception shows its
            // message in the Retry/Ignore/Cancel sheet.
            if (exception is WriteException)
                return AskUserForModemConnection().GetAwaiter().GetResult();

			return AskUser(exception.Message).GetAwaiter().GetResult();
		}

		private Task<Decision> AskUserForModemConnection()
		{
            var tcs = new TaskCompletionSource<Decision>();
			
			Device.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					var retry = await _parentActivity.DisplayAlert(
                        title: "Connection lost",
						message: "Would you like to connect again?",
						accept: "Yes",
						cancel: "No"
						);

					// Yes opens ReconnectPage modally and waits for it to close. A reported
					// STATE_CONNECTED retries the command, and any other state skips it with
					// Ignore. No gives Cancel.
					if (retry)
					{
					    var connected = await PageExtensions.ShowModalAsync<ReconnectPage, ConnectionState>(new ReconnectPage());

                        tcs.SetResult(connected == ConnectionState.STATE_CONNECTED ? Decision.Retry : Decision.Ignore);
					}
					else
						tcs.SetResult(Decision.Cancel);
				}
				catch (Exception e)
				{
					// A dialog failure is stored in the task, so GetResult rethrows it on the
					// waiting worker thread.
					tcs.SetException(e);
				}
			});

			return tcs.Task;
		}

		private Task<Decision> AskUser(string message)
		{
			var tcs = new TaskCompletionSource<Decision>();

			Device.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					// The message is the sheet title, AppResources.Cancel is the cancel button,
					// there is no destructive button, and Retry and Ignore are the other choices.
					// The chosen button's text is returned.
					var operation = await _parentActivity.DisplayActionSheet(
						message,
						AppResources.Cancel,
						null,
						AppResources.Retry,
						AppResources.Ignore
						);

                    // The returned text is localized, so it is mapped back to a Decision with
                    // AppResources.ResourceManager. A text that cannot be parsed throws and
                    // reaches the catch below.
                    var d = operation.Parse<Decision>(true, AppResources.ResourceManager);

					tcs.SetResult(d);
				}
				catch (Exception e)
				{
					tcs.SetException(e);
				}
			});

			return tcs.Task;
		}
	}
}
