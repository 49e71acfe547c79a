/*
 * Stores and reads a login and password hash under HKEY_CURRENT_USER, using a per-product key with
 * a manufacturer-level key as fallback. It also supplies small helpers: an MD5 hex digest, a regex
 * pass that strips C# comments but keeps string literals, a URI syntax check, and a test whether a
 * form lies entirely inside one screen's working area. The registry methods and the URI and screen
 * helpers catch any exception, log it, and report failure as false or null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Drawing;
using InstGlobal.UserAuth;
using InstInterface;

#pragma warning disable 1591

namespace InstGlobal
{
    public class UserAuthInfo
    {
        public static bool StoreAuthInfoToRegistry(string manufacturer, string locale, string name, User user)
        {
            // The User is dereferenced before the other overload's try block, so a null user
            // throws here instead of returning false.
            return StoreAuthInfoToRegistry(manufacturer, locale, name, user.Login, user.PasswordHash);
        }

        public static bool StoreAuthInfoToRegistry(string manufacturer, string locale, string name,
            string login, string passwordHash)
        {
            try
            {
                // Used only to check that HKCU\SOFTWARE exists; if it is missing, nothing is
                // written and the method returns false.
                RegistryKey baseRk = Registry.CurrentUser.OpenSubKey("SOFTWARE");

                string subKeyPath = $"SOFTWARE\\{manufacturer}\\{locale}\\{name}";

                if (baseRk != null)
                {
                    // The product key is opened for writing if present; otherwise CreateSubKey
                    // creates it, along with any missing intermediate keys.
                    RegistryKey rk = Registry.CurrentUser.OpenSubKey(subKeyPath, true)
                         ?? Registry.CurrentUser.CreateSubKey(subKeyPath);

                    if (rk != null)
                    {
                        rk.SetValue("login", login);
                        rk.SetValue("passwordHash", passwordHash);
                        rk.Close();

                        // Credentials are copied to the manufacturer key only when that key
                        // already exists and has no login value yet, because it is opened rather
                        // than created. The first product stored this way becomes the default that
                        // GetAuthInfoFromRegistry falls back to.
                        subKeyPath = $"SOFTWARE\\{manufacturer}";

                        rk = Registry.CurrentUser.OpenSubKey(subKeyPath, true);

                        if (rk != null && rk.GetValue("login") == null)
                        {
                            rk.SetValue("login", login);
                            rk.SetValue("passwordHash", passwordHash);
                            rk.Close();
                        }
                    }
                    else return false;
                }
                else return false;

                return true;
            }
            catch (Exception e)
            {
                Logger.Write("", e);
                return false;
            }
        }

        /// <summary>
        /// Reads the product key first and the manufacturer key only when the product key is
        /// absent. It returns null when neither key exists or an error occurs, and registry values
        /// that are missing leave the properties null.
        /// </summary>
        public static User GetAuthInfoFromRegistry(string manufacturer, string locale,
            string name)
        {
            User userInfo = new User();

            try
            {
                string subKeyPath = $"SOFTWARE\\{manufacturer}\\{locale}\\{name}";

                RegistryKey rk = Registry.CurrentUser.OpenSubKey(subKeyPath, true);

                if (rk != null)
                {
                    userInfo.Login = rk.GetValue("login") as string;
                    // Assigning PasswordHash also sets Password to "", so the returned user
                    // reports IsPasswordHash as true.
                    userInfo.PasswordHash = rk.GetValue("passwordHash") as string;
                }
                else
                {
                    subKeyPath = $"SOFTWARE\\{manufacturer}";

                    rk = Registry.CurrentUser.OpenSubKey(subKeyPath, true);

                    if (rk != null)
                    {
                        userInfo.Login = rk.GetValue("login") as string;
                        userInfo.PasswordHash = rk.GetValue("passwordHash") as string;
                    }
                    else return null;
                }
                
                return userInfo;
            }
            catch (Exception e)
            {
                Logger.Write("从注册表获取用户凭据时出错：", e);

                return null;
            }
        }
    }

    public static class GlobalExtensions
    {
        public static string GetMD5Hash(string source)
        {
            using (MD5CryptoServiceProvider md5CryptoService = new MD5CryptoServiceProvider())
            {
                // Encoding.ASCII turns every non-ASCII character into '?' before hashing, so the
                // digest depends only on the ASCII rendering of the text.
                byte[] data = Encoding.ASCII.GetBytes(source);
                data = md5CryptoService.ComputeHash(data);

                string result = String.Empty;

                // Each of the 16 digest bytes becomes two lowercase hex digits, giving a
                // 32-character string.
                for (int i = 0; i < data.Length; i++) result += data[i].ToString("x2").ToLower();

                return result;
            }
        }

        public static string RemoveCSharpComments(string source)
        {
            // The alternatives match block comments, line comments up to and including the newline
            // or end of text, ordinary string literals with escapes, and verbatim strings, whose
            // repeated group absorbs doubled quotes. A literal is matched as a whole, so a "//"
            // inside a string is never treated as a comment. Singleline lets a block comment span
            // lines.
            string result = Regex.Replace(source,
                @"/\*(.*?)\*/|//(.*?)(\r?\n|$)|""((\\[^\n]|[^""\n])*)""|@(""[^""]*"")+", match => {
                    if (match.Value.StartsWith("/*") || match.Value.StartsWith("//"))
                        return match.Value.StartsWith("//") ? Environment.NewLine : "";

                    return match.Value;
                }, RegexOptions.Singleline);

            return result;
        }

        /// <summary>
        /// Проверка URL-адреса
        /// </summary>
        /// <param name="url">URL-адрес</param>
        public static bool CheckUri(string url)
        {
            try
            {
                // The UriBuilder constructor throws on text it cannot parse, and on null, which
                // makes the method log and return false. Text without a scheme is accepted, with
                // http assumed.
                new UriBuilder(url);
            }
            catch (Exception exc)
            {
                Logger.Write("", exc);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns true only when the whole form rectangle fits inside a single screen's working
        /// area, so a form straddling two monitors, or overlapping a taskbar, yields false.
        /// </summary>
        public static bool IsOnScreen(Form form)
        {
            try
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    Rectangle formRectangle = new Rectangle(form.Left, form.Top, form.Width, form.Height);
                    if (screen.WorkingArea.Contains(formRectangle)) 
                        return true;
                }
            }
            catch (Exception exc)
            {
                Logger.Write("", exc);
            }

            return false;
        }
    }
}
