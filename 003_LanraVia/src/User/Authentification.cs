using System;
using System.Collections.Generic;
using System.Text;
using LanraVia.Portal;

namespace LanraVia.User
{
    /// <summary>
    /// The user's sign-in at the account server and the tokens the server hands out.
    /// </summary>
    public class Authentification
    {
        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// "user:password" in base64, as stored in the licence file.
        /// </summary>
        public string UserPassword64
        {
            get => string.IsNullOrEmpty(Username) ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(Username + ":" + Password));
            set
            {
                Username = null;
                Password = null;
                if (string.IsNullOrEmpty(value))
                    return;
                string text;
                try
                {
                    text = Encoding.UTF8.GetString(Convert.FromBase64String(value));
                }
                catch (FormatException)
                {
                    return;
                }
                int i = text.IndexOf(':');
                Username = i < 0 ? text : text.Substring(0, i);
                Password = i < 0 ? "" : text.Substring(i + 1);
            }
        }

        /// <summary>
        /// True when a user name and a password are given.
        /// </summary>
        public bool IsOk => !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);

        public string SessionToken { get; set; }

        public string SessionRefreshToken { get; set; }

        public string ActivationToken { get; set; }

        public string ModuleToken { get; set; }

        public string SubscriptionType { get; set; }

        public List<ModuleInfo> LicensedArticles { get; set; } = new List<ModuleInfo>();

        /// <summary>
        /// The computer the sign-in is used on; this one unless set.
        /// </summary>
        public string MachineName { get; set; } = Environment.MachineName;

        /// <summary>
        /// The account is its e-mail address.
        /// </summary>
        public string Email => Username;

        /// <summary>
        /// The account an offline activation code must be issued for.
        /// </summary>
        public string Code => Username;

        /// <summary>
        /// The sign-in as "user:password" in base64.
        /// </summary>
        public static explicit operator string(Authentification a)
        {
            return a?.UserPassword64;
        }

        public override string ToString()
        {
            return Username;
        }
    }
}
