/*
 * Checks two service rules through the app's own services against the backend the run starts. A
 * reply counts as successful only when the request succeeded, whatever its data holds. The case
 * list is parsed into its content sections and can still be served once the backend is stopped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroNo.Models;
using SolroNo.Services;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The rules the services rest on, through the app's own services against the backend stand-in.
    /// </summary>
    [Collection("XamarinForms")]
    public class ServiceRulesTests
    {
        [Fact]
        public async Task AFailedReplyNeverCountsAsASuccess()
        {
            await using var run = await AppRun.StartAsync();
            var http = run.Phone.Resolve<IHttpService>();

            // An unknown path fails without being flagged as unauthorized.
            var missing = await http.PostAsync<bool>("api/no/such/path", (object)null);
            Assert.False(missing.IsSuccess);
            Assert.False(missing.IsUnauthorized);

            // Asking for user details before signing in is the unauthorized case.
            var unauthorized = await http.GetAsync<object>("api/user/details");
            Assert.False(unauthorized.IsSuccess);
            Assert.True(unauthorized.IsUnauthorized);

            // A success carrying false as its data is still a success: IsSuccess does not follow
            // the value of Data.
            var offered = await http.PostAsync<bool>("api/goals/visit_goal", new { gi = new[] { 1 } });
            Assert.True(offered.IsSuccess);
            Assert.False(offered.Data);

            // IsSuccess must survive a JSON round trip, while JSON holding only a null Data reads
            // as failed.
            var cached = JsonConvert.DeserializeObject<DataResponse<bool>>(JsonConvert.SerializeObject(offered));
            Assert.True(cached.IsSuccess);
            Assert.False(JsonConvert.DeserializeObject<DataResponse<List<Case>>>("{\"Data\":null}").IsSuccess);
        }

        [Fact]
        public async Task CaseListParsesTheContentsAndServesThemFromTheCache()
        {
            await using var run = await AppRun.StartAsync();
            var cases = run.Phone.Resolve<ICaseService>();

            var fetched = await cases.GetCaseList(true);
            var first = fetched.Data.First(c => c.Id == 1);
            Assert.Equal(new[] { "The challenge", "The solution" }, first.CaseContents1.Select(c => c.Title));
            Assert.Equal(2, first.CaseContents2[1].Details.Count);
            // The excerpt is the first detail of the first content section.
            Assert.Equal(first.CaseContents1[0].Details[0], first.Excerpt);

            // With the backend stopped, the call with false can only be answered from what the
            // first call kept.
            await run.Api.StopAsync();
            var cached = await cases.GetCaseList(false);
            Assert.True(cached.IsSuccess);
            Assert.Equal(fetched.Data.Count, cached.Data.Count);
            Assert.Equal(first.Excerpt, cached.Data.First(c => c.Id == 1).Excerpt);
        }
    }
}
