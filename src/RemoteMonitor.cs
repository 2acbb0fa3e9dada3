using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Win32;
using MimeKit;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Regie_Synchro2
{
  internal class RemoteMonitor
  {
    // The server and the sender are read from the registry here, on the caller's thread; the
    // e-mail is sent in the background: the caller never waits for the server, and a failure
    // only writes a line into the log.
    public Task SendEmail(string subject, string body, string attachment, string to)
    {
      RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
      string host = (string)rk.GetValue("smtp_host", "mailhost.example");
      int port = (int)rk.GetValue("smtp_port", 25);
      string from = (string)rk.GetValue("smtp_from", "monitor@mailhost.example");
      rk.Close();

      return Task.Run(() =>
      {
        try
        {
          MimeMessage message = new MimeMessage();
          message.From.Add(MailboxAddress.Parse(from));
          message.To.Add(MailboxAddress.Parse(to));
          message.Subject = subject;
          BodyBuilder builder = new BodyBuilder { TextBody = body };
          if (!string.IsNullOrEmpty(attachment) && File.Exists(attachment))
          {
            builder.Attachments.Add(attachment);
          }
          message.Body = builder.ToMessageBody();

          using (SmtpClient client = new SmtpClient())
          {
            client.Connect(host, port, SecureSocketOptions.Auto);
            client.Send(message);
            client.Disconnect(true);
          }
        }
        catch (Exception ex)
        {
          MainForm.AppSets.WriteLog(MainForm.AccuTime().ToString("HH:mm:ss") + " E-mail '" + subject + "' non envoyé : " + ex.Message);
        }
      });
    }
  }
}
