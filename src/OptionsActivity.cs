/*
 * Runs the settings screen: a notification switch and a two-step Trakt device sign-in. Both
 * handlers work on one Options object, read from the database at create and written back after
 * every change. The sign-in step is chosen by the persisted IsCreateUserCode flag. While it is
 * false, a tap requests a user code and shows it. Once it is true, a tap exchanges the stored
 * device code for a token and, if IsTraktSync comes back true, imports the watched history. Each
 * step replaces the Options object with the one APIHelper returns and saves it, so the second step
 * can follow after the screen is reopened.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using EDMTDialog;
using FollowTvShowApp.Helper;
using FollowTvShowApp.Model.Options;
using FollowTvShowApp.Model.TraktToken;

namespace FollowTvShowApp
{
    /// <summary>
    /// Settings: new-episode notifications, and the Trakt sign-in that imports the watched history.
    /// </summary>
    [Activity(Label = "OptionsActivity")]
    public class OptionsActivity : Activity
    {
        private const string TraktClientId = "YOUR_TRAKT_API_KEY";
        private const string TraktClientSecret = "YOUR_TRAKT_CLIENT_SECRET";
        private CheckBox cbNotification;
        private TextView txtUserCode;
        /// <summary>
        /// Shared by both handlers. After the Trakt handler replaces this instance, the checkbox
        /// handler saves the new one, so the flags it set are not lost.
        /// </summary>
        private Options options;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_options);

            this.options = SQLHelper.GetOptions();
            this.cbNotification = FindViewById<CheckBox>(Resource.Id.cbNotification);
            this.txtUserCode = FindViewById<TextView>(Resource.Id.txtUserCode);
            // The checked state is set before CheckedChange is subscribed, so loading the saved
            // value does not trigger a save.
            this.cbNotification.Checked = this.options.IsNotification;
            this.cbNotification.CheckedChange += CbNotification_CheckedChange;
            FindViewById<Button>(Resource.Id.btnTraktSync).Click += BtnTraktSync_Click;
        }

        private void CbNotification_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.options.IsNotification = e.IsChecked;
            SQLHelper.SaveChangesOptions(this.options);
        }

        /// <summary>
        /// First tap asks Trakt for a user code; the next one, made once the code is entered on
        /// the activation page, trades it for a token and imports the watched history.
        /// </summary>
        private async void BtnTraktSync_Click(object sender, EventArgs e)
        {
            var dialog = new EDMTDialogBuilder().SetContext(this).SetMessage(Resources.GetString(Resource.String.waiting)).setCancelable(true).Build();
            try
            {
                if (!dialog.IsShowing)
                {
                    dialog.Show();
                }

                // The branch follows the saved flag, not anything kept on screen. A user who
                // reopens the screen after requesting a code goes straight to the token exchange.
                if (!this.options.IsCreateUserCode)
                {
                    this.options = await APIHelper.GetTokenUserCode(new TokenDeviceRequest() { client_id = TraktClientId }, this.options);
                    // Saved whether or not a code was created, so the next tap sees exactly the
                    // flags APIHelper returned.
                    SQLHelper.SaveChangesOptions(this.options);
                    if (this.options.IsCreateUserCode)
                    {
                        // The shown code is the one the user enters on the activation page before
                        // tapping again.
                        this.txtUserCode.Text = string.Format(GetString(Resource.String.trakt_user_code), this.options.UserCode);
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.trakt_sync_failed, ToastLength.Long).Show();
                    }
                }
                else
                {
                    TokenAccessRequest tokenAccessRequest = new TokenAccessRequest()
                    {
                        code = this.options.DeviceCode,
                        client_id = TraktClientId,
                        client_secret = TraktClientSecret
                    };
                    // The request sends the device code and the secret, and the result decides
                    // IsTraktSync below.
                    this.options = await APIHelper.GetTokenAccess(tokenAccessRequest, this.options);
                    SQLHelper.SaveChangesOptions(this.options);
                    // The user code is cleared whatever the outcome, since the exchange has
                    // already been tried.
                    this.txtUserCode.Text = string.Empty;
                    if (this.options.IsTraktSync)
                    {
                        // The history is imported only after a successful exchange, that is, when
                        // IsTraktSync is true.
                        await APIHelper.GetWatchedsAsync();
                        Toast.MakeText(this, Resource.String.trakt_sync_done, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.trakt_sync_failed, ToastLength.Long).Show();
                    }
                }

                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                // Without this Dismiss, a failure at any step would leave the loading dialog open.
                dialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
