/*
 * Backs a notice shown before tracking consent. The askAgain flag given to the constructor fixes
 * the description, the button label and what Continue does. On a first ask, Continue passes the
 * completion callback to the tracking-consent service's request. On a repeat ask, it asks the
 * service to open the settings page instead and leaves the callback unused. Cancel goes to the
 * service's ask-again cancel call in both cases.
 */
using System;
using System.Windows.Input;
using SelraRa.Services.TrackingConsent;
using MvvmHelpers;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Consents
{
    public class TrackingConsentPageModel : BaseViewModel
    {
        private bool askAgain;
        public bool AskAgain 
        {
            get => askAgain;
            set => SetProperty(ref askAgain, value);
        }

        private Action completedAction;

        private string description;
        public string Description 
        {
            get => description;
            set => SetProperty(ref description, value); 
        }

        private string continueButtonText;
        public string ContinueButtonText
        {
            get => continueButtonText;
            set => SetProperty(ref continueButtonText, value);
        }

        private readonly ITrackingConsentService trackingConsentService = DependencyService.Resolve<ITrackingConsentService>();

        public TrackingConsentPageModel(bool askAgain, Action completedAction)
        {
            // Assigning the property also sets the field that ContinueClicked reads later.
            AskAgain = askAgain;
            this.completedAction = completedAction;

            // The texts are chosen only here, so changing AskAgain afterwards switches the action
            // in ContinueClicked but not the wording shown.
            if (askAgain)
            {
                Description = "To make sure ads you see are interesting and relevant, we need you to update a setting on your device. If you click Open settings below, we will bring you to the page where you can choose to change this.";
                ContinueButtonText = "Open settings";
            } 
            else 
            {
                Description = "To make sure ads you see are interesting and relevant, we need you to update a setting on your device. Please give us your consent on the next screen to improve your personalized experience.";
                ContinueButtonText = "Continue";
            }
        }

        public ICommand ContinueClicked => new Command(async () =>
        {
            IsBusy = true;

            // Reads the current field value, not the constructor argument, so it follows any later
            // change made through AskAgain.
            if (askAgain) 
            {
                await trackingConsentService.AskAgainOpenSettings();
            }
            else
            {
                await trackingConsentService.RequestTrackingConsent(completedAction);
            }
        });

        public ICommand CancelClicked => new Command(async () => 
        { 
            await trackingConsentService.AskAgainCancel();
        });
    }
}
