/*
 * Holds user credentials, keeping the plain password and its hash in step. Setting Password stores
 * its MD5 hash, while setting PasswordHash directly clears the plain password, so IsPasswordHash
 * shows whether only a hash is known. Setting Login clears VisibleLogin.
 */
using System;

using InstGlobal;

namespace InstGlobal.UserAuth
{
    public class User
    {
        public string UserId { get; set; }

        string password;
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
                // A null or empty password gives an empty hash rather than the digest of an empty
                // string.
                passwordHash = String.IsNullOrEmpty(password)
                    ? ""
                    : GlobalExtensions.GetMD5Hash(password);
            }
        }

        string passwordHash;
        public string PasswordHash
        {
            get
            {
                return passwordHash;
            }

            set
            {
                password = "";
                passwordHash = value;
            }
        }

        string login;

        public bool IsZenvalorClub
        {
            get
            {
                // Login must be non-null here. The suffix comparison is case-sensitive.
                return Login.EndsWith("@zenvalor.club");
            }
        }

        public bool IsPasswordHash
        {
            get
            {
                return String.IsNullOrEmpty(Password);
            }
        }

        public string Login
        {
            get
            {
                return login;
            }

            set
            {
                // Assigning the current login, or a value equal to VisibleLogin, is ignored. For
                // example, with VisibleLogin "a", setting Login to "a" leaves both unchanged. Any
                // other value is stored and VisibleLogin is reset to "".
                if (login == value)
                    return;

                if (VisibleLogin == value)
                    return;

                login = value;

                VisibleLogin = "";
            }
        }

        public string VisibleLogin { get; set; }
    }
}
