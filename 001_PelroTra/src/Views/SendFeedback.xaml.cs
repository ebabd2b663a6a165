/*
 * Shows a popup form that takes feedback text and sends it to a feedback service, then reports the
 * outcome in an alert popup. Submit_Clicked drives the flow: it checks the text and connectivity,
 * shows a loading popup, fills IpAddress, then calls SendFeedbackText, which reads that field and
 * passes it on to Sendfeedback. The order matters, because SendFeedbackText only reads IpAddress
 * and never sets it. Sendfeedback posts the message, app name and address, and turns the reply
 * into an ApiProperty, or null when the reply can't be parsed.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelroTra.Controls;
using RestSharp;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendFeedback : PopupPage
    {
        /// <summary>
        /// Holds the last boolean parsed from the service reply; a parse failure leaves the earlier
        /// value in place.
        /// </summary>
        public bool IsPosted;
        public string IpAddress;

        public SendFeedback()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves the device's own host name through DNS and stores one of its addresses for the
        /// request.
        /// </summary>
        public void GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            // Takes the first address the host resolves to, which may be IPv6 or loopback; if
            // none, IpAddress keeps its previous value, null on first use.
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault();
            if (address != null)
            {
                IpAddress = address.ToString();
            }
        }

        /// <summary>
        /// Returns null for empty text, the same value Submit_Clicked gets for an unparsable reply.
        /// </summary>
        public async Task<ApiProperty> SendFeedbackText()
        {
            if (!string.IsNullOrEmpty(FeedBack.Text))
            {
                string message = FeedBack.Text;
                string appname = "PelrotraRecipesHindi";
                return await Sendfeedback(message, appname, IpAddress);
            }
            return null;
        }

        private async void Submit_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(FeedBack.Text))
            {
                var access = Connectivity.NetworkAccess;
                var profiles = Connectivity.ConnectionProfiles;
                // Either reported internet access or a WiFi profile lets the send go ahead; a
                // failed request is then handled by the error branches.
                if (access == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
                {
                    // Hides the form under the loading popup; every branch below pops that one
                    // popup before pushing an alert.
                    feedback.IsVisible = false;
                    await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
                    GetLocalIPAddress();
                    ApiProperty apiProperty = await SendFeedbackText();
                    if (apiProperty != null)
                    {
                        // A reply of {"result": false} gives Posted false with Error null, so it
                        // fails both tests and takes the generic message in the else branch.
                        if (apiProperty.Posted && string.IsNullOrEmpty(apiProperty.Error))
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await PopupNavigation.Instance.PushAsync(new AlertPopUp("Success", "Thanks for your Suggestion"), true);
                        }
                        else if (!apiProperty.Posted && !string.IsNullOrEmpty(apiProperty.Error))
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await PopupNavigation.Instance.PushAsync(new AlertPopUp("Error", apiProperty.Error), true);
                        }
                        else
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await PopupNavigation.Instance.PushAsync(new AlertPopUp("Error", "Something went wrong, please try again after sometime"), true);
                        }
                    }
                    else
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await PopupNavigation.Instance.PushAsync(new AlertPopUp("Error", "Something went wrong, please try again after sometime"), true);
                    }
                }
                else
                {
                    // No loading popup was pushed on this path, so nothing is popped.
                    await PopupNavigation.Instance.PushAsync(new AlertPopUp("Alert", "There is no network connection."), true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new AlertPopUp("Alert", "Please enter the feedback first"), true);
            }
        }

        /// <summary>
        /// The IpAddress parameter hides the field of the same name, so the address sent is
        /// whatever the caller passes.
        /// </summary>
        public async Task<ApiProperty> Sendfeedback(string message, string appname, string IpAddress)
        {
            var feedbackUrl = Environment.GetEnvironmentVariable("FEEDBACK_API_URL") ?? "https://feedback.example";
            var client = new RestClient(feedbackUrl);
            var request = new RestRequest(feedbackUrl + "/api/feedback");
            request.Method = Method.POST;
            // On a POST, RestSharp sends these parameters in a form-encoded body.
            request.AddParameter("secret", "<feedback-secret>");
            request.AddParameter("message", message);
            request.AddParameter("appname", appname);
            request.AddParameter("ip", IpAddress);
            // Awaited, so the calling thread stays free while the request runs.
            IRestResponse response = await client.ExecuteAsync(request);
            // The HTTP status code is not checked here, so any reply without a transport error
            // goes on to the parse.
            if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                return new ApiProperty { Posted = false, Error = response.ErrorMessage };
            }
            try
            {
                JObject result = (JObject)JsonConvert.DeserializeObject(response.Content);
                // The service reports success in a boolean "result" field.
                IsPosted = result["result"].Value<bool>();
            }
            catch (Exception)
            {
                // A reply that is not JSON with that field, such as an HTTP error page, is a
                // failure.
                return null;
            }
            // Error stays null here, so a false result reaches the generic message in
            // Submit_Clicked.
            return new ApiProperty { Posted = IsPosted, Error = null };
        }

        /// <summary>
        /// The pop is not awaited, so the handler returns at once.
        /// </summary>
        private void Close_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Carries the outcome of Sendfeedback; Error is set only when the request itself fails.
        /// </summary>
        public class ApiProperty
        {
            public bool Posted { get; set; }
            public string Error { get; set; }
        }
    }
}
