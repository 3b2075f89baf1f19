/*
 * Tests the feedback path. The main screen's feedback button leads to an OTP screen until an email
 * has been validated, and then straight to the feedback form. OTP codes are read back from
 * AppSession.ServerOutput, and ValidatedSession runs the whole email-and-OTP exchange. The
 * validated email is kept in Xamarin.Essentials Preferences under "email", so it survives
 * session.Start(). Submitted feedback ends up as the last line of feedback.txt beside the data
 * file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using melriMex.Views.Feedback;
using melriMex.Views.UnionBudget;
using Xamarin.Forms;
using Xunit;

namespace melriMex.Tests
{
    public class FeedbackTests
    {
        const string Email = "reader@example.com";

        /// <summary>
        /// Takes the six digits from the last OTP line for this address, so after a resend it
        /// returns the newest code. Last throws if no code was sent.
        /// </summary>
        static string LastOtp() => Regex.Matches(AppSession.ServerOutput, $"OTP for {Email}: (\\d{{6}})").Last().Groups[1].Value;

        static AppSession ValidatedSession()
        {
            var session = new AppSession();
            session.Do("tap btnFeedback");
            session.Do($"type etEmail {Email}");
            session.Do("tap btnGetOtp");
            session.Do($"type etOtp {LastOtp()}");
            session.Do("tap btnSubmit");
            return session;
        }

        [Fact]
        public void FeedbackButtonAsksForAnOtpUntilAnEmailIsValidated()
        {
            var session = new AppSession();
            session.Do("tap btnFeedback");
            Assert.IsType<OTPScreen>(session.Page);

            // A validated session reaches the form directly, both after going back and after Start
            // reopens the app in the same session.
            session = ValidatedSession();
            session.Do("back");
            session.Do("tap btnFeedback");
            Assert.IsType<FeedbackScreen>(session.Page);

            session.Start();
            session.Do("tap btnFeedback");
            Assert.IsType<FeedbackScreen>(session.Page);
        }

        [Fact]
        public void GetOtpChecksTheEmailThenSendsAndResends()
        {
            var session = new AppSession();
            session.Do("tap btnFeedback");

            // Earlier OTP lines are counted first because ServerOutput is static and may already
            // hold codes sent by other tests.
            var sentBefore = Regex.Matches(AppSession.ServerOutput, $"OTP for {Email}").Count;
            // With no email, Get OTP shows no snackbar at all. The address without a domain suffix
            // gets the red message, and the OTP box stays hidden.
            Assert.DoesNotContain("[snackbar", session.Do("tap btnGetOtp"));
            session.Do("type etEmail reader@example");
            Assert.Contains("[snackbar red] Please Enter Valid Email Address !!!", session.Do("tap btnGetOtp"));
            Assert.False(session.Find<StackLayout>("stckOtp").IsVisible);

            session.Do($"type etEmail {Email}");
            // A sent OTP locks the email box, shows an empty OTP box and hides the Get OTP button.
            // The resend sends a second code, so the count rises by two.
            var sent = session.Do("tap btnGetOtp");
            Assert.Contains("[snackbar green] OTP sent successfully", sent);
            Assert.Contains($"etEmail: <{Email}> (locked)", sent);
            Assert.Contains("etOtp: <>", sent);
            Assert.DoesNotContain("btnGetOtp", sent);

            Assert.Contains("[snackbar green] OTP sent successfully", session.Do("tap lblResendOTP"));
            Assert.Equal(sentBefore + 2, Regex.Matches(AppSession.ServerOutput, $"OTP for {Email}").Count);

            // A fresh session checks that an address on a multi-part domain is accepted.
            session = new AppSession();
            session.Do("tap btnFeedback");
            session.Do("type etEmail reader@budget.delhi");
            Assert.Contains("[snackbar green] OTP sent successfully", session.Do("tap btnGetOtp"));
        }

        [Fact]
        public void SubmitOtpValidatesTheEmailAndReplacesTheOtpScreen()
        {
            var session = new AppSession();
            session.Do("tap btnFeedback");
            session.Do($"type etEmail {Email}");
            session.Do("tap btnGetOtp");

            // Submitting with no OTP typed does nothing. The wrong code is chosen to differ from
            // the real one, so the check is sure to fail.
            Assert.DoesNotContain("[snackbar", session.Do("tap btnSubmit"));
            session.Do("type etOtp " + (LastOtp() == "000000" ? "000001" : "000000"));
            Assert.Contains("[snackbar red] Invalid OTP", session.Do("tap btnSubmit"));
            Assert.IsType<OTPScreen>(session.Page);

            session.Do($"type etOtp {LastOtp()}");
            session.Do("tap btnSubmit");
            Assert.IsType<FeedbackScreen>(session.Page);
            // Success stores the email under the preferences key and replaces the OTP screen, so
            // back returns to the main screen rather than the OTP screen.
            Assert.Equal(Email, Xamarin.Essentials.Preferences.Get("email", ""));
            session.Do("back");
            Assert.IsType<UnionBudgetMainScreen>(session.Page);
        }

        [Fact]
        public void FeedbackIsSentForThePickedDocument()
        {
            var session = ValidatedSession();
            // The heading button opens a picker whose rows show index and name, with an asterisk
            // on the current choice. Picking row 1 sets the document that the feedback is sent
            // for.
            var screen = session.Do("tap btnHeading");
            Assert.Contains("btnHeading: [1. Budget Speech]", screen);
            Assert.Contains("*0 1. Budget Speech", screen);
            Assert.Contains("1 2. Budget at a Glance", screen);

            Assert.Contains("btnHeading: [2. Budget at a Glance]", session.Do("pick HeadingPicker 1"));
            // Empty feedback is ignored. A successful submit clears the box and saves a
            // tab-separated line ending in email, the picked item's number (2 for row 1) and the
            // text.
            Assert.DoesNotContain("[snackbar", session.Do("tap btnSubmit"));
            session.Do("type edFeedback Please add district-wise figures");
            var sent = session.Do("tap btnSubmit");
            Assert.Contains("[snackbar green] Your feedback has been submitted successfully", sent);
            Assert.Contains("edFeedback: <>", sent);
            var kept = File.ReadAllText(Path.Combine(Path.GetDirectoryName(AppSession.DataFile), "feedback.txt"));
            Assert.EndsWith($"\t{Email}\t2\tPlease add district-wise figures\n", kept);
        }
    }
}
