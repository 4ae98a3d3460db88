/*
 * Holds two test helpers. Test joins four fixed strings, escapes the result and passes a formatted
 * string containing it to Process.Start, so the shell opens it. SendTestMail builds a sender, a
 * recipient and one CC address and hands them to Send. Send builds an HTML message with a fixed
 * body and sends it through an SmtpClient that gets no host or credentials here, so it depends on
 * the default SMTP configuration.
 */
using System;
using System.Net.Mail;

namespace BelviVo.Native
{
    public class Mail
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Test()
        {
            string[] parts = {Wj.SJ0.Q903(162546), Wj.SJ0.Q903(162560), Wj.SJ0.Q903(162574), Wj.SJ0.Q903(162588)};
            string myReportingLink =
                Uri.EscapeUriString(string.Join(Wj.SJ0.Q903(1692), parts));

            System.Diagnostics.Process.Start(string.Format(Wj.SJ0.Q903(133298), Wj.SJ0.Q903(5750), Wj.SJ0.Q903(133262), myReportingLink));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SendTestMail()
        {
            MailAddress from = new MailAddress(Wj.SJ0.Q903(162602), Wj.SJ0.Q903(162664));
            MailAddress to = new MailAddress(Wj.SJ0.Q903(5750), Wj.SJ0.Q903(162706));
            System.Collections.Generic.List<MailAddress> cc = new System.Collections.Generic.List<MailAddress>();
            cc.Add(new MailAddress(Wj.SJ0.Q903(162602), Wj.SJ0.Q903(162722)));
            // No bcc list is passed, so Send skips the Bcc step.
            Send(Wj.SJ0.Q903(162760), from, to, cc);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Send(string subject, MailAddress from, MailAddress to, System.Collections.Generic.List<MailAddress> cc, System.Collections.Generic.List<MailAddress> bcc = null)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            SmtpClient smtp = new SmtpClient();
            string body = Wj.SJ0.Q903(163002);

            // ReSharper disable once UseObjectOrCollectionInitializer
            MailMessage message = new MailMessage();
            message.From = from;
            message.To.Add(to);
            // cc must not be null, because it is iterated directly; bcc may be null and is then
            // skipped.
            foreach (MailAddress c in cc)
            {
                message.CC.Add(c);
            }

            if (bcc != null)
            {
                foreach (MailAddress bc in bcc)
                {
                    message.Bcc.Add(bc);
                }
            }

            message.Subject = subject;
            message.Body = body;
            // Tells mail clients to render the body as HTML rather than plain text.
            message.IsBodyHtml = true;
            smtp.Send(message);
            // If Send throws, this line is not reached and the exception propagates to the caller.
            message.Dispose();
        }
    }
}
