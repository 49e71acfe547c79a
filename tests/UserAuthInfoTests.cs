/*
 * Registry round trips for UserAuthInfo, under a manufacturer key that is unique to each test and
 * removed by Dispose.
 */
using System;
using InstGlobal;
using InstGlobal.UserAuth;
using Microsoft.Win32;
using Xunit;

// The tests read the log file that the program writes; one at a time keeps them from writing it together.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstGlobal.Tests
{
    public class UserAuthInfoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own key and none sees
        /// another's data.
        /// </summary>
        private readonly string _manufacturer = "InstGlobalTests" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // Passing false keeps this from throwing when a test stored nothing.
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\" + _manufacturer, false);
        }

        [Fact]
        public void BothStoreOverloadsAreReadBack()
        {
            Assert.True(UserAuthInfo.StoreAuthInfoToRegistry(_manufacturer, "en", "app",
                new User { Login = "ann@example.com", Password = "secret" }));
            Assert.True(UserAuthInfo.StoreAuthInfoToRegistry(_manufacturer, "ru", "app", "bob@example.com", "hash"));

            User ann = UserAuthInfo.GetAuthInfoFromRegistry(_manufacturer, "en", "app");
            User bob = UserAuthInfo.GetAuthInfoFromRegistry(_manufacturer, "ru", "app");

            Assert.Equal("ann@example.com", ann.Login);
            // The User overload stores the MD5 hash of the password, while the string overload
            // stores the given hash unchanged.
            Assert.Equal(GlobalExtensions.GetMD5Hash("secret"), ann.PasswordHash);
            Assert.Equal("bob@example.com", bob.Login);
            Assert.Equal("hash", bob.PasswordHash);
        }

        [Fact]
        public void ReadFallsBackToTheMakersKeyThatKeepsTheFirstLogin()
        {
            Assert.Null(UserAuthInfo.GetAuthInfoFromRegistry(_manufacturer, "en", "app"));

            UserAuthInfo.StoreAuthInfoToRegistry(_manufacturer, "en", "app", "first", "hash1");
            UserAuthInfo.StoreAuthInfoToRegistry(_manufacturer, "en", "other", "second", "hash2");

            // No such language or program key exists, so the read falls back to the manufacturer
            // key, which the second store left holding the first login.
            User fallback = UserAuthInfo.GetAuthInfoFromRegistry(_manufacturer, "de", "missing");

            Assert.Equal("first", fallback.Login);
            Assert.Equal("hash1", fallback.PasswordHash);
        }
    }
}
