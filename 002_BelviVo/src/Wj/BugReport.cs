/*
 * Gathers diagnostic information and emails it as a bug report over SMTP, and keeps a plain-text
 * log file. SendBugReport can capture a screenshot of the main window. It builds a body from
 * assembly and about info, the device id and the command status, then passes the body, subject and
 * screenshot path to SendMail. SendMail attaches the given files that exist, plus the app's ini
 * and diagnose log. Log and DeleteLog work on the path set by SetLogFolder, so that call must come
 * first.
 */
#pragma warning disable IdentifierTypo
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using Eto.Forms;
using LanraVia;
using LanraVia.Diagnose;
using BelviVo;
using BelviVo.Native;

namespace Wj;

public class BugReport
{
    /// <summary>
    /// Null until SetLogFolder runs. While it is null, Log reads as empty and writes are dropped by
    /// the catch.
    /// </summary>
    static string? logFile;

    public static void SendBugReport(string text, string subject, bool withScreenshot)
    {
        try
        {
            string? screenshot = null;
            string? attachment = null;
            if (withScreenshot)
            {
                // The screenshot path comes back through ref and becomes the first attachment
                // passed to SendMail.
                BitmapHelpers.TakeScreenshot(((Window)QvxApp.MainWindow!).Bounds, ref screenshot);
            }
            // If account is null, the device id parts of the body and title interpolate as empty
            // text.
            var account = ((HFA)QvxApp.AccountManager).jbM();
            var body = $"{HelperAssemblies.AllAssemblyInfos}{Environment.NewLine}{Environment.NewLine}" +
                       $"{QvxApp.AboutInfo}{Environment.NewLine}{Environment.NewLine}" +
                       $"{SJ0.Q903(10278)}{account?.DeviceId}{Environment.NewLine}" +
                       $"{SJ0.Q903(10300)}{QvxApp.CommandManager._status}{Environment.NewLine}{Environment.NewLine}" +
                       text;
            var title = $"{HelperAssemblies.AssemblyName}{SJ0.Q903(902)}{account?.DeviceId}{SJ0.Q903(902)}{HelperAssemblies.AssemblyVersionString}";
            // The bool from SendMail is ignored, and any exception ends the report without notice.
            SendMail(body, SJ0.Q903(10330) + title + SJ0.Q903(8966) + subject, screenshot, attachment);
        }
        catch (Exception ex)
        {
        }
    }

    public static void ThrowTestException()
    {
        throw new Exception(SJ0.Q903(10372));
    }

    public static void SetLogFolder(string? folder)
    {
        // Path.Combine throws on a null folder, so logFile keeps its old value.
        logFile = Path.Combine(folder, SJ0.Q903(10396));
    }

    public static void DeleteLog()
    {
        if (File.Exists(logFile))
            File.Delete(logFile);
    }

    public static string? Log
    {
        get
        {
            try
            {
                // A read error gives the same empty string as a missing file.
                return !File.Exists(logFile) ? string.Empty : File.ReadAllText(logFile);
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }
        set
        {
            try
            {
                string text = File.Exists(logFile) ? File.ReadAllText(logFile) : string.Empty;
                // The existing text is read first so the new value is added to it rather than
                // replacing it.
                HelperX.AddToString(ref text, SJ0.Q903(10434) + Environment.NewLine, value);
                if (!string.IsNullOrEmpty(text))
                    File.WriteAllText(logFile, text);
            }
            catch (Exception ex)
            {
            }
        }
    }

    public static bool SendMail(
        string body,
        string subject,
        string? attachment1,
        string? attachment2)
    {
        try
        {
            // Index 0 is the host, 1 and 2 are the user name and password, and 3 is both recipient
            // and sender.
            List<string> settings =
            [
                SJ0.Q903(10510), SJ0.Q903(10538), SJ0.Q903(10572),
                SJ0.Q903(10600)
            ];

            using SmtpClient smtpClient = new SmtpClient();
            smtpClient.Host = settings[0];
            // Port 587 with SSL, and Timeout is in milliseconds, so 10000 is ten seconds.
            smtpClient.Port = 587;
            smtpClient.EnableSsl = true;
            smtpClient.Timeout = 10000;
            smtpClient.UseDefaultCredentials = false;
            using (MailMessage message = new MailMessage())
            {
                // Skips null, empty or nonexistent paths, so a missing file is left out instead of
                // failing the send.
                Action<string?> action = s =>
                {
                    if (!string.IsNullOrEmpty(s) && File.Exists(s))
                        message.Attachments.Add(new Attachment(s));
                };
                message.To.Add(settings[3]);
                message.From = new MailAddress(settings[3]);
                message.Subject = subject;
                message.Body = body;
                action(attachment1);
                action(attachment2);
                action(QvxApp.QvxIni);
                action(QvxApp.Diagnose.LogFile);
                smtpClient.Credentials = new NetworkCredential(settings[1], settings[2]);
                smtpClient.Send(message);
            }

            // Returns true only when Send finishes without throwing. Any failure falls through to
            // false.
            return true;
        }
        catch (Exception ex)
        {
        }

        return false;
    }
}
