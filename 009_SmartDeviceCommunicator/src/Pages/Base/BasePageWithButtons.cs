/*
 * Wraps a page-specific view in a page that adds Read and Write buttons along the bottom and
 * drives a BaseModel through them. Each button asks the model for its commands and passes them to
 * a CommandsRunningPage built by the factory and shown modally. It then reports back to the model.
 * Write is gated on the model's IsValid check and reports completion only when the modal page
 * returns true; Read reports completion in every case.
 */
using System;
using System.Collections.Generic;
using Hart.CommandTransaction;
using SmartDeviceCommunicator.Pages.CommandsRunning;
using SmartDeviceCommunicator.Runner;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Base
{
    public class BasePageWithButtons : ContentPage
    {
        private readonly BaseModel _baseModel;
        /// <summary>
        /// Builds the modal page that runs a given command sequence; a new page is made on each
        /// click.
        /// </summary>
        private readonly Func<IEnumerable<ICommand>, CommandsRunningPage> _commandsRunningPageFact;

        public BasePageWithButtons(View insideView, BaseModel baseModel, Func<IEnumerable<ICommand>, CommandsRunningPage> commandsRunningPageFact)
        {
            _baseModel = baseModel;
            _commandsRunningPageFact = commandsRunningPageFact;                  
            // The inner stack expands to take the free space and centres the supplied view, which
            // leaves the button row at the bottom.
            Content = new StackLayout()
            {
                Children =
                {
                    new StackLayout()
                    {
                        Children = {insideView},
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    },
                    Buttons
                }
            };
        }

        /// <summary>
        /// Creates new buttons and handler subscriptions on every get, so it is read only once, in
        /// the constructor.
        /// </summary>
        private View Buttons
        {
            get
            {
                Button readButton = new Button { Text = "Read" ,HorizontalOptions = LayoutOptions.FillAndExpand};
                Button writeButton = new Button { Text = "Write", HorizontalOptions = LayoutOptions.FillAndExpand };

                readButton.Clicked += ReadbuttonOnClicked;
                writeButton.Clicked += WriteButtonClicked;

                StackLayout layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.End,

                    Orientation = StackOrientation.Horizontal, 
                    Children =
                    {
                        readButton,
                        writeButton,
                    }
                };

                return layout;
            }
        }

        private async void WriteButtonClicked(object sender, EventArgs e)
        {
            if (_baseModel.IsValid())
            {
                var retCommands = _baseModel.GetWriteCommands();
                // The modal page's bool result decides whether the model is told that the write
                // finished.
                var result = await _commandsRunningPageFact(retCommands).ShowModalAsync<CommandsRunningPage, bool>();
                if (result)
                {
                    _baseModel.WriteCommandsDone();
                }
            }
            else
            {
                await DisplayAlert("Validation", "Some fields are invalid. Check them and try again. ", "OK");
            }

        }

        private async void ReadbuttonOnClicked(object sender, EventArgs eventArgs)
        {
            var retCommands = _baseModel.GetReadCommands();
            await _commandsRunningPageFact(retCommands).ShowModalAsync<CommandsRunningPage, bool>();
            // Runs after the modal page closes, whatever its result, because the awaited bool is
            // discarded.
            _baseModel.ReadCommandsDone();
        }
    }
}
