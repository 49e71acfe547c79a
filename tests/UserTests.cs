/*
 * Tests User's pairing of password and hash, and its check of the login's ending.
 */
using InstGlobal.UserAuth;
using Xunit;

namespace InstGlobal.Tests
{
    public class UserTests
    {
        [Fact]
        public void PasswordAndPasswordHashFollowEachOther()
        {
            var user = new User { Password = "secret" };
            Assert.Equal(GlobalExtensions.GetMD5Hash("secret"), user.PasswordHash);
            Assert.False(user.IsPasswordHash);

            user.PasswordHash = "hash";
            Assert.Equal("", user.Password);
            Assert.True(user.IsPasswordHash);

            // An empty password gives an empty hash rather than a digest of the empty string.
            user.Password = "";
            Assert.Equal("", user.PasswordHash);
        }

        [Fact]
        public void IsZenvalorClubLooksAtTheEndOfTheLogin()
        {
            Assert.True(new User { Login = "me@zenvalor.club" }.IsZenvalorClub);
            // The suffix must end the login; the same text followed by more labels does not count.
            Assert.False(new User { Login = "me@zenvalor.club.example.com" }.IsZenvalorClub);
        }
    }
}
