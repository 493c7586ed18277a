/*
 * Builds a form project from XML, turns it into a PHP page with the phpgen tool, serves that page
 * with PHP's built-in server on a free loopback port, and drives it over HTTP. The tests then
 * check the returned HTML and the mail that the page appends to mail.txt. xUnit makes a new
 * instance for each test, so each test has its own temp folder, server process and HttpClient, and
 * Dispose removes them. Build must run before Get, Post or Mail, since it sets the URL and starts
 * the server. The validator test skips the server and runs helpers.php directly with the php
 * command line.
 */
namespace FormGen.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// The PHP page that Build PHP writes: a form project is rendered by the project's own PhpGenerator
    /// (../shared/phpgen), served by php -S on 127.0.0.1 and posted to; mails go to a file.
    /// </summary>
    public class GeneratedPageTests : IDisposable
    {
        /// <summary>
        /// Four fields shared by both form tests. NAME and EMAIL are required. COUNTRY is a
        /// countries list. DATE is a calendar field that is not required but has its own error
        /// message, so a malformed date still shows "Bad date".
        /// </summary>
        private const string ContactFields =
            "<Field><FieldType>FullName</FieldType><Caption>Full Name</Caption><Name>NAME</Name><Required>true</Required><ErrorMsg>Enter your name</ErrorMsg></Field>" +
            "<Field><FieldType>Email</FieldType><Caption>Email</Caption><Name>EMAIL</Name><Required>true</Required><ErrorMsg>Enter your email</ErrorMsg></Field>" +
            "<Field><FieldType>CountriesList</FieldType><Caption>Country</Caption><Name>COUNTRY</Name></Field>" +
            "<Field><FieldType>Calendar</FieldType><Caption>Date</Caption><Name>DATE</Name><ErrorMsg>Bad date</ErrorMsg></Field>";

        /// <summary>
        /// Repository root, found by walking up from the test binaries. HelpTests uses it too, and
        /// every Run uses it as the working folder.
        /// </summary>
        internal static readonly string Root = FindRoot();
        /// <summary>
        /// Per-instance temp folder for the project, the generated page, its images and mail.txt.
        /// The GUID keeps parallel test instances apart, and Dispose deletes the folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "formgen-" + Guid.NewGuid().ToString("N"));
        private readonly HttpClient _http = new HttpClient();
        /// <summary>
        /// Both stay null until Build sets them, so Get and Post only work after Build.
        /// </summary>
        private Process _php;
        private string _url;

        [Fact]
        public void ContactFormShowsErrorsForEmptyRequiredFieldsThenSendsNotificationAndAutoReply()
        {
            // The asserts below expect two mails: a notification to the admin address, sent from
            // the visitor's EMAIL value, and an auto-reply to that EMAIL value with the response
            // text.
            Build("<Fields>" + ContactFields + "</Fields>" +
                  "<SendEmailAction>true</SendEmailAction><NotifyEmail>EMAIL</NotifyEmail><NotifyAdminAddress>admin@example.com</NotifyAdminAddress>" +
                  "<AutoReplyAction>true</AutoReplyAction><RespondEmail>EMAIL</RespondEmail><RespondAdminAddress>support@example.com</RespondAdminAddress>" +
                  "<ResponseMessage>We will answer soon.</ResponseMessage><SuccessMsg>Message sent.</SuccessMsg>");

            // A FullName field posts as NAME_FIRST and NAME_LAST. This post leaves the first name
            // empty and sends DATE as 2027-01-15, which the page rejects. Both errors show, the
            // success text is absent and mail.txt is never created.
            string page = Post("NAME_FIRST=&EMAIL=john@example.org&COUNTRY=DE&DATE=2027-01-15");
            Assert.Contains("Enter your name", page);
            Assert.Contains("Bad date", page);
            Assert.DoesNotContain("Message sent.", page);
            Assert.Equal(string.Empty, Mail());

            // Valid input with the date as MM/DD/YYYY. The page writes the country code DE into
            // the mail as Germany, and both mails are appended to the same file.
            page = Post("NAME_FIRST=John&NAME_LAST=Smith&EMAIL=john@example.org&COUNTRY=DE&DATE=01/15/2027");
            Assert.Contains("Message sent.", page);
            Assert.DoesNotContain("Enter your", page);
            string mail = Mail();
            Assert.Contains("To: admin@example.com", mail);
            Assert.Contains("From: john@example.org", mail);
            Assert.Contains("COUNTRY=Germany", mail);
            Assert.Contains("DATE=01/15/2027", mail);
            Assert.Contains("To: john@example.org", mail);
            Assert.Contains("We will answer soon.", mail);
        }

        [Fact]
        public void TwoPageFormGoesPageByPageThenConfirmsBeforeSending()
        {
            // Two pages of two fields each, plus a confirm step. The CSS editor styling gives body
            // a 12 pixel font, which the first GET checks.
            Build("<Fields>" + ContactFields + "</Fields>" +
                  "<Pages><Page><Fields><Option><Name>NAME</Name></Option><Option><Name>EMAIL</Name></Option></Fields></Page>" +
                  "<Page><Fields><Option><Name>COUNTRY</Name></Option><Option><Name>DATE</Name></Option></Fields></Page></Pages>" +
                  "<MultiPage>true</MultiPage><ConfirmPage>true</ConfirmPage>" +
                  "<SendEmailAction>true</SendEmailAction><NotifyEmail>EMAIL</NotifyEmail><NotifyAdminAddress>admin@example.com</NotifyAdminAddress>" +
                  "<StylingSource>CssEditor</StylingSource><Styles><CssClass><Name>body</Name><FontSize>12</FontSize></CssClass></Styles>" +
                  "<SuccessMsg>Message sent.</SuccessMsg>");
            // The quotes around Bob are URL-encoded as %22. This lets the test check that they
            // come back HTML-escaped as &quot; in the field carried to the next page.
            string values = "NAME_FIRST=Robert+%22Bob%22&EMAIL=john@example.org&COUNTRY=FR&DATE=12/31/2026";

            string page = Get();
            Assert.Contains("font-size: 12px;", page);
            // Because the form has a calendar field, generation puts its image into the output
            // folder.
            Assert.True(File.Exists(Path.Combine(_dir, "images", "cal.gif")));
            Assert.Contains("name=\"formgen_page_number\" value=\"0\"", page);
            Assert.Contains("value=\"Next\"", page);

            // An empty required name on page 0 keeps the form on page 0 and shows the error.
            page = Post("formgen_page_number=0&NAME_FIRST=&EMAIL=john@example.org");
            Assert.Contains("name=\"formgen_page_number\" value=\"0\"", page);
            Assert.Contains("Enter your name", page);

            // A valid page 0 moves on to page 1. That page carries NAME_FIRST forward with its
            // quotes escaped, and its button reads Submit because it is the last page.
            page = Post("formgen_page_number=0&" + values);
            Assert.Contains("name=\"formgen_page_number\" value=\"1\"", page);
            Assert.Contains("name=\"NAME_FIRST\" value=\"Robert &quot;Bob&quot;\"", page);
            Assert.Contains("value=\"Submit\"", page);

            // Submitting the last page shows the confirmation view, with FR shown as France, and a
            // formgen_confirmed field. No mail has been sent yet.
            page = Post("formgen_page_number=1&" + values);
            Assert.Contains("<div class=\"caption_fields\">Country</div><div class=\"input_width\">France</div>", page);
            Assert.Contains("name=\"formgen_confirmed\"", page);
            Assert.Equal(string.Empty, Mail());

            // Page number 2, one past the last page, together with formgen_confirmed=1 completes
            // the form. The page shows the success text and sends a mail with the country name.
            page = Post("formgen_page_number=2&formgen_confirmed=1&" + values);
            Assert.Contains("Message sent.", page);
            Assert.Contains("COUNTRY=France", Mail());
        }

        [Fact]
        public void PageValidatorsAcceptOnlyTheirFormats()
        {
            // Writes a PHP script that sets the page globals (page 0 of 1, no confirm page, a GET
            // request) and the posted values, then loads helpers.php and evaluates each validator.
            // Every false entry is echoed with its index, so empty output means all checks passed.
            // For example, 02/29/2027 must fail. The posted C_1 and D_0 entries back the checkbox
            // checks: C counts as set, while D holds only a space and does not.
            string script = Path.Combine(_dir, "check.php");
            Directory.CreateDirectory(_dir);
            File.WriteAllText(script, "<?php $pageNumber = 0; $pagesCount = 1; $confirmPage = false; $_SERVER['REQUEST_METHOD'] = 'GET';\n" +
                "$_POST = array('C_1' => 'Blue', 'D_0' => ' ');\n" +
                "require '" + Path.Combine(Root, "src", "Embedded", "Scripts", "helpers.php") + "';\n" +
                "$checks = array(IsValidDate('02/28/2027'), !IsValidDate('02/29/2027'), !IsValidDate('2027-02-28'), !IsValidDate('28/02/2027'),\n" +
                " IsValidEmail('a.b@example.org'), !IsValidEmail('a@b'), IsValidZIP('12345-6789'), !IsValidZIP('1234'),\n" +
                " IsValidSSN('123-45-6789'), !IsValidSSN('12-345-6789'), IsValidPhone('+1 (555) 123-4567'), !IsValidPhone('555-12'), !IsValidPhone('call me'),\n" +
                " IsValidURL('www.example.com/a'), IsValidURL('https://example.com'), !IsValidURL('example'), IsValidString(' x '), !IsValidString('  '),\n" +
                " IsValidCheckbox('C', 2), !IsValidCheckbox('D', 2), GetValuesList('C', 2) == 'Blue');\n" +
                "foreach ($checks as $i => $ok) if (!$ok) echo 'check ' . $i . ' failed ';\n");

            // Run also fails the test if php exits with a nonzero code.
            Assert.Equal(string.Empty, Run("php", "-d error_reporting=E_ALL \"" + script + "\"").Trim());
        }

        #region Page Helpers

        /// <summary>
        /// Wraps the XML in a Form element with a title and runs phpgen to write form.php next to
        /// the project. It then starts php -S serving the temp folder.
        /// </summary>
        private void Build(string formXml)
        {
            Directory.CreateDirectory(_dir);
            string project = Path.Combine(_dir, "form.pfb");
            File.WriteAllText(project, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Form><Title>Test</Title>" + formXml + "</Form>");
            Run(Path.Combine(Root, "..", "shared", "phpgen"), "\"" + project + "\" \"" + Path.Combine(_dir, "form.php") + "\"");

            // Port 0 lets the OS pick a free port. The listener reads that port and stops, which
            // frees it for php -S to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _url = "http://127.0.0.1:" + port + "/form.php";
            // sendmail_path points PHP's mail at tee -a, so each mail is appended to mail.txt
            // instead of being delivered.
            _php = Process.Start(new ProcessStartInfo("php", "-S 127.0.0.1:" + port + " -t \"" + _dir + "\" -d \"sendmail_path=tee -a '" + Path.Combine(_dir, "mail.txt") + "'\"")
                { RedirectStandardOutput = true, RedirectStandardError = true });
            // Polls up to 100 times at 50 ms, about five seconds, until the server accepts
            // connections. If it never does, the loop just ends and the first request fails.
            for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(50);
        }

        /// <summary>
        /// Returns true when a TCP connect to the port succeeds, and closes that connection at
        /// once.
        /// </summary>
        private static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        private string Get()
        {
            // .Result blocks the test thread until the request finishes. GetStringAsync throws on
            // a non-success status code.
            return _http.GetStringAsync(_url).Result;
        }

        private string Post(string body)
        {
            StringContent content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
            // Clearing CharSet sends the content type without a charset parameter.
            content.Headers.ContentType.CharSet = null;
            // Unlike Get, this does not check the status code. The body is returned even for error
            // responses.
            return _http.PostAsync(_url, content).Result.Content.ReadAsStringAsync().Result;
        }

        private string Mail()
        {
            // mail.txt exists only after the first mail, so an empty string means no mail was
            // sent.
            string file = Path.Combine(_dir, "mail.txt");
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        private string Run(string command, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments) { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root };
            using (Process process = Process.Start(info))
            {
                // The combined stdout and stderr text is both the return value and the assert
                // message when the exit code is nonzero.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, command + ": " + output);
                return output;
            }
        }

        /// <summary>
        /// Walks up from the test output folder until a folder holds FormGen.sln. At the drive root
        /// Path.GetDirectoryName returns null, so if no folder has the file, the next Path.Combine
        /// throws.
        /// </summary>
        private static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "FormGen.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Kills the server before the recursive delete of the folder it serves.
        /// </summary>
        public void Dispose()
        {
            if (_php != null && !_php.HasExited) _php.Kill();
            _http.Dispose();
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        #endregion
    }
}
