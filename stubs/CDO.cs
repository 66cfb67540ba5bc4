// Stand-in for CDO.Message of the Windows COM library CDO, which Linux does not have: it delivers
// the HTML message as Web.config's system.net/mailSettings/smtp says.
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.Hosting;

namespace CDO
{
    public class Message
    {
        public string From { get; set; }
        public string To { get; set; }
        /// <summary>The sender's name, shown beside the From address.</summary>
        public string Sender { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }

        public void Send()
        {
            SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            SmtpClient client = new SmtpClient();
            // Mono's SmtpClient ignores these two settings, so they are set here; a pickup folder
            // given as "~/..." lies inside the site.
            client.DeliveryMethod = settings.DeliveryMethod;
            string folder = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
            client.PickupDirectoryLocation = folder != null && folder.StartsWith("~") ? HostingEnvironment.MapPath(folder) : folder;
            using (MailMessage message = new MailMessage(new MailAddress(From, Sender), new MailAddress(To)))
            {
                message.Subject = Subject;
                message.Body = HTMLBody;
                message.IsBodyHtml = true;
                client.Send(message);
            }
        }
    }
}
