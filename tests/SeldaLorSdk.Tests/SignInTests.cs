/*
 * Tests sign-in parsing and the cached-user rules in AuthenticationManager2. SIGNIN and
 * USERPROFILE replies go through ReplyTransport, and the assertions then read the signed-in user's
 * flags and type. A third-party login JSON reply is read directly with DataContractJsonSerializer.
 * The cache test swaps in its own CacheUserData and puts the old value back afterwards.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.LogicService;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("AppState")]
    public class SignInTests
    {
        [Fact]
        public async Task SignInReplyBecomesTheSignedInUser()
        {
            // With no previous user id, the signed-in user is expected to be typed New.
            AuthenticationManager2.PreviousUserId = null;
            var result = await ReplyTransport.Send<AuthenticationService>("SIGNIN",
                "<User><Id>u1</Id><Account>amy</Account><Token>t1</Token><BindPhoneStr>FALSE</BindPhoneStr><BindEmailStr>yes</BindEmailStr></User>");

            Assert.True(result.ReturnValue);
            Assert.True(AuthenticationManager.IsSignedIn);
            Assert.Equal("amy", AuthenticationManager.UserInfo.Account);
            // BindPhoneStr "FALSE" is read as false and BindEmailStr "yes" as true.
            Assert.False(AuthenticationManager.UserInfo.IsBindPhone);
            Assert.True(AuthenticationManager.UserInfo.IsBindEmail);
            Assert.Equal(UserType.New, AuthenticationManager.UserInfo.Type);

            // A profile for a different id (u2 after u1) is expected to change the user type to
            // Change.
            await ReplyTransport.Send<AuthenticationService>("USERPROFILE", "<User><Id>u2</Id></User>");
            Assert.Equal(UserType.Change, AuthenticationManager.UserInfo.Type);
        }

        [Fact]
        public void ThirdPartyLoginFlagsAreReadInAnyCase()
        {
            // "true" and "TRUE" both read as true, so the flags are not case-sensitive.
            var json = "{\"result\":\"success\",\"bind_phone\":\"true\",\"bind_email\":\"TRUE\",\"password_protected\":\"false\"}";
            var reply = (ThirdLoginResult)new DataContractJsonSerializer(typeof(ThirdLoginResult)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));
            Assert.True(reply.IsBindPhone);
            Assert.True(reply.IsBindEmail);
            Assert.False(reply.IsPasswordProtected);
        }

        [Fact]
        public async Task CachedUsersAreOnlyCoveredWhenTheListIsFull()
        {
            var saved = AuthenticationManager2.CacheUserData;
            try
            {
                // One below MaxCacheUserCount leaves room, so a new account is allowed.
                var users = Enumerable.Range(0, AuthenticationManager2.MaxCacheUserCount - 1)
                    .Select(i => new UserHistoryItem { Account = "user" + i }).ToList();
                AuthenticationManager2.CacheUserData = new CacheUserData { ComboUsers = users.ToArray() };
                Assert.True(await AuthenticationManager2.IsEnableNewCacheUserCount("new"));

                users.Add(new UserHistoryItem { Account = "last" });
                AuthenticationManager2.CacheUserData = new CacheUserData { ComboUsers = users.ToArray() };
                // Once the list is full, an account already in it (user3) is still allowed.
                Assert.True(await AuthenticationManager2.IsEnableNewCacheUserCount("user3"));

                // Replacing the last entry with null makes the full-length list accept a new
                // account again.
                users[users.Count - 1] = null;
                AuthenticationManager2.CacheUserData = new CacheUserData { ComboUsers = users.ToArray() };
                Assert.True(await AuthenticationManager2.IsEnableNewCacheUserCount("new"));
            }
            finally
            {
                // The original cache is restored even if an assertion fails.
                AuthenticationManager2.CacheUserData = saved;
            }
        }
    }
}
