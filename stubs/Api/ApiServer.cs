// Stands in for the app's backend and its sign-in service, which can't be had here: an ASP.NET
// Core minimal API on the framework's own server, bound to the loopback address given by --urls.
// The app's base address is http://127.0.0.1:PORT/api/ and its paths start with api/, so the
// services are under /api/api/ and the token endpoint is /api/connect/token.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SolroNo.Core.Command;
using SolroNo.Core.DTO;
using SolroNo.Core.Resources;

namespace SolroNo.Api
{
    /// <summary>
    /// Starts the stand-in backend: `dotnet run --project stubs/Api --urls http://127.0.0.1:5080`,
    /// or Start(url) in-process; the state is the ApiStore in the app's services.
    /// </summary>
    public static class ApiServer
    {
        const string TokenPath = "/api/connect/token";

        static void Main(string[] args)
        {
            var app = Create(args);
            app.Start();
            Console.WriteLine("SolroNo stand-in API listening on {0}", string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the backend on the given URL (e.g. http://127.0.0.1:5080) and returns it
        /// started; StopAsync ends it.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var app = Create(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton(new ApiStore(Seed.Load()));

            if (builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }

            var app = builder.Build();
            app.Use(Refusals);
            Map(app);
            return app;
        }

        static void Map(WebApplication app)
        {
            // An OAuth token endpoint: the grant comes as an application/x-www-form-urlencoded body.
            app.MapPost(TokenPath, async (HttpContext ctx, ApiStore store) =>
                Json(store.Token(ctx.Request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true ? await ctx.Request.ReadFormAsync() : throw new ApiRefusal(nameof(Errors.PostDataInvalid), error: "invalid_request"))));
            app.MapGet("/files/maturity/{name}", (string name, ApiStore store) =>
                store.File(name) is string text ? Results.Text(text, "text/plain", Encoding.UTF8) : Results.NotFound());

            var api = app.MapGroup("/api/api");

            api.MapPost("user/register", async (HttpContext ctx, ApiStore store) =>
                Json(store.Register(SignedIn(ctx, store), await Body<UpdateUserCommand>(ctx))));
            api.MapPost("user/forgotpassword", async (HttpContext ctx, ApiStore store) =>
            {
                store.ForgotPassword((await Body<ForgotPasswordCommand>(ctx)).Email);
                return Done();
            });
            api.MapPut("user/changepassword", async (HttpContext ctx, ApiStore store) =>
            {
                store.ChangePassword(SignedIn(ctx, store), await Body<ResetPasswordCommand>(ctx));
                return Done();
            });
            api.MapGet("user/details", (HttpContext ctx, ApiStore store) =>
                Json(store.Details(SignedIn(ctx, store))));
            api.MapPost("user/update", async (HttpContext ctx, ApiStore store) =>
                Json(store.Update(SignedIn(ctx, store), await Body<UpdateUserCommand>(ctx))));
            api.MapPost("user/give_feedback", async (HttpContext ctx, ApiStore store) =>
            {
                store.Feedback(SignedIn(ctx, store), (await Body<FeedbackCommand>(ctx)).Text);
                return Done();
            });
            api.MapGet("user/get_favorites", (HttpContext ctx, ApiStore store) =>
                Json(store.Favorites(SignedIn(ctx, store))));
            api.MapGet("user/get_answers", (HttpContext ctx, ApiStore store) =>
                Json(store.Answers(SignedIn(ctx, store))));

            api.MapGet("case/getcases", (HttpContext ctx, ApiStore store) =>
                Json(store.Cases(Visitor(ctx, store))));
            api.MapGet("case/get_flagged_cases", (HttpContext ctx, ApiStore store) =>
                Json(store.Cases(SignedIn(ctx, store), flaggedOnly: true)));
            api.MapPost("case/flag_case", async (HttpContext ctx, ApiStore store) =>
            {
                store.FlagCase(SignedIn(ctx, store), (await Body<FlagCaseCommand>(ctx)).CaseId, true);
                return Done();
            });
            api.MapPost("case/delete_flagged_case", async (HttpContext ctx, ApiStore store) =>
            {
                store.FlagCase(SignedIn(ctx, store), (await Body<IdCommand>(ctx)).Id, false);
                return Done();
            });
            api.MapPost("case/log_case_v2", async (HttpContext ctx, ApiStore store) =>
            {
                var user = Visitor(ctx, store);
                var caseId = (await Body<FlagCaseCommand>(ctx)).CaseId;
                return Json(user != null && store.ReadCase(user, caseId));
            });

            api.MapGet("goals/getgoals", (HttpContext ctx, ApiStore store) =>
                Json(store.Goals(Visitor(ctx, store))));
            api.MapGet("goals/getgoal", (int? id, HttpContext ctx, ApiStore store) =>
                Json(store.Goal(Visitor(ctx, store), id ?? 0)));
            api.MapPost("goals/visit_goal", async (HttpContext ctx, ApiStore store) =>
            {
                var user = Visitor(ctx, store);
                var goals = (await Body<VisitGoalCommand>(ctx)).GoalIds ?? new long[0];
                return Json(user != null && store.VisitGoals(user, goals));
            });
            api.MapPost("goals/helpful_goal", async (HttpContext ctx, ApiStore store) =>
            {
                store.SaveGoal(SignedIn(ctx, store), (await Body<HelpfulGoalCommand>(ctx)).GoalId, helpful: true);
                return Done();
            });
            api.MapPost("goals/flag_goal", async (HttpContext ctx, ApiStore store) =>
            {
                store.SaveGoal(SignedIn(ctx, store), (await Body<IdCommand>(ctx)).Id, helpful: false);
                return Done();
            });
            api.MapPost("goals/delete_flagged_goal", async (HttpContext ctx, ApiStore store) =>
            {
                store.UnsaveGoal(SignedIn(ctx, store), (await Body<IdCommand>(ctx)).Id);
                return Done();
            });

            api.MapGet("questionnaire/getQuestionSet", (HttpContext ctx, ApiStore store) =>
            {
                // Open to guests, but a bad bearer token is still refused so that the app refreshes it.
                Visitor(ctx, store);
                return Json(store.QuestionSet());
            });
            api.MapPost("questionnaire/submit_answers", async (HttpContext ctx, ApiStore store) =>
            {
                store.SubmitAnswers(SignedIn(ctx, store), await Body<SubmitAnswersCommand>(ctx));
                return Done();
            });

            api.MapGet("dilemma/subjects", (HttpContext ctx, ApiStore store) =>
                Json(store.DilemmaSubjects(Visitor(ctx, store))));
            api.MapPost("dilemma/select", async (HttpContext ctx, ApiStore store) =>
            {
                var user = SignedIn(ctx, store);
                store.SelectDilemma(user, (await Body<IdCommand>(ctx)).Id);
                return Json(store.DilemmaSubjects(user));
            });

            api.MapGet("maturity/areas", (HttpContext ctx, ApiStore store) =>
            {
                // As for the question set: guests welcome, bad tokens refused.
                Visitor(ctx, store);
                return Json(store.MaturityAreas());
            });
            api.MapPost("maturity/answer", async (HttpContext ctx, ApiStore store) =>
            {
                store.MaturityAnswer(Visitor(ctx, store), await Body<MaturityAnswerCommand>(ctx));
                return Done();
            });
            api.MapGet("maturity/score", (string token, HttpContext ctx, ApiStore store) =>
                Json(store.MaturityScore(Visitor(ctx, store), token)));
            api.MapPost("maturity/savescore", async (HttpContext ctx, ApiStore store) =>
            {
                store.SaveScore(SignedIn(ctx, store), (await Body<MaturitySaveScoreCommand>(ctx)).Token);
                return Done();
            });
            api.MapPost("maturity/unsavescore", (HttpContext ctx, ApiStore store) =>
            {
                store.UnsaveScore(SignedIn(ctx, store));
                return Done();
            });
            api.MapGet("maturity/pdf", (HttpContext ctx, ApiStore store) =>
                Results.Text(store.MaturityReport(SignedIn(ctx, store), $"{ctx.Request.Scheme}://{ctx.Request.Host}"), "text/plain", Encoding.UTF8));

            api.MapPost("log/add", async (HttpContext ctx, ApiStore store) =>
            {
                store.AddLog(Visitor(ctx, store), await Body<AddLogCommand>(ctx));
                return Json(new { Data = true });
            });
        }

        /// <summary>
        /// The signed-in caller; a missing or bad bearer token is refused with 401.
        /// </summary>
        static ApiUser SignedIn(HttpContext ctx, ApiStore store)
        {
            return store.Caller(ctx.Request.Headers.Authorization, true);
        }

        /// <summary>
        /// The caller, or null for a guest (no Authorization header); a bad bearer token is
        /// refused with 401 so that the app refreshes it.
        /// </summary>
        static ApiUser Visitor(HttpContext ctx, ApiStore store)
        {
            return store.Caller(ctx.Request.Headers.Authorization, false);
        }

        /// <summary>
        /// Reads the JSON body the way the app sends it: an empty body or missing keys give
        /// defaults.
        /// </summary>
        static async Task<T> Body<T>(HttpContext ctx) where T : new()
        {
            using (var reader = new StreamReader(ctx.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? new T() : JsonConvert.DeserializeObject<T>(text) ?? new T();
            }
        }

        static IResult Json(object value)
        {
            return Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8);
        }

        /// <summary>
        /// The reply of the endpoints typed Response: the app only looks at the status.
        /// </summary>
        static IResult Done()
        {
            return Json(new { });
        }

        /// <summary>
        /// Answers a refused request with its status and SolroNo.Core's Errors text: an OAuth error
        /// body on the token endpoint, an ErrorDTO elsewhere. Unreadable JSON is PostDataInvalid.
        /// </summary>
        static async Task Refusals(HttpContext ctx, Func<Task> next)
        {
            ApiRefusal refusal;

            try
            {
                await next();
                return;
            }
            catch (ApiRefusal caught)
            {
                refusal = caught;
            }
            catch (JsonException)
            {
                refusal = new ApiRefusal(nameof(Errors.PostDataInvalid), error: "invalid_request");
            }

            var message = Errors.ResourceManager.GetString(refusal.Key);
            object body = ctx.Request.Path == TokenPath
                ? new { error = refusal.Error, error_description = message, error_key = refusal.Key }
                : new ErrorDTO { Status = refusal.Status, Message = message, Key = refusal.Key };

            ctx.Response.StatusCode = refusal.Status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonConvert.SerializeObject(body));
        }
    }
}
