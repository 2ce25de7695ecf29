// Stands in for the app's backend and its sign-in service, which can't be had here: users,
// tokens, answers, flags and scores are kept in memory, and every reply is computed from them and
// from the seed content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SolroNo.Core.Command;
using SolroNo.Core.Constants;
using SolroNo.Core.DTO;
using SolroNo.Core.Extensions;
using SolroNo.Core.Resources;

namespace SolroNo.Api
{
    /// <summary>
    /// The in-memory state of the stand-in backend and the rules that read and change it. Every
    /// member that touches stored state takes one lock, since the app fires its requests in
    /// parallel; the seed content is only read.
    /// </summary>
    public sealed class ApiStore
    {
        static readonly TimeSpan AccessLife = TimeSpan.FromHours(24);
        static readonly TimeSpan CodeLife = TimeSpan.FromHours(1);

        readonly object gate = new object();
        readonly Seed seed;
        readonly List<ApiUser> users = new List<ApiUser>();
        readonly Dictionary<string, AccessGrant> accessTokens = new Dictionary<string, AccessGrant>();
        readonly Dictionary<string, long> refreshTokens = new Dictionary<string, long>();
        readonly Dictionary<long, ResetCode> resetCodes = new Dictionary<long, ResetCode>();
        readonly Dictionary<string, long> resetTokens = new Dictionary<string, long>();
        readonly Dictionary<string, int[]> guestMaturity = new Dictionary<string, int[]>();
        readonly Dictionary<string, string> files = new Dictionary<string, string>();
        readonly List<SentEmail> outbox = new List<SentEmail>();
        readonly List<LogEntry> log = new List<LogEntry>();

        public ApiStore(Seed seed)
        {
            this.seed = seed;
        }

        public IReadOnlyList<ApiUser> Users
        {
            get { lock (gate) return users.ToList(); }
        }

        /// <summary>
        /// The e-mails "sent" so far (forgot-password codes), oldest first.
        /// </summary>
        public IReadOnlyList<SentEmail> Outbox
        {
            get { lock (gate) return outbox.ToList(); }
        }

        public IReadOnlyList<LogEntry> Log
        {
            get { lock (gate) return log.ToList(); }
        }

        /// <summary>
        /// The user a bearer header names. No header is a guest (null), unless a user is required;
        /// a header naming no live token is refused with 401 so the app refreshes its token.
        /// </summary>
        public ApiUser Caller(string authorization, bool required)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(authorization) && !required)
                {
                    return null;
                }

                var token = authorization?.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) == true ? authorization.Substring(7).Trim() : null;

                if (token == null || !accessTokens.TryGetValue(token, out var grant) || grant.Expires < DateTime.UtcNow)
                {
                    throw new ApiRefusal(nameof(Errors.Unauthorized), 401);
                }

                return users.First(u => u.Id == grant.UserId);
            }
        }

        #region Sign-in service

        /// <summary>
        /// The token endpoint: the password grant for appClient, registerClient (creates the
        /// account) and forgotPasswordClient (the password is the mailed code), and the
        /// refresh_token grant. A refused grant is a 400, never a 401.
        /// </summary>
        public TokenReply Token(IFormCollection form)
        {
            string Field(string name) => form[name].ToString();

            lock (gate)
            {
                if (Field("grant_type") == "refresh_token")
                {
                    if (!refreshTokens.TryGetValue(Field("refresh_token"), out var id))
                    {
                        throw new ApiRefusal(nameof(Errors.Unauthorized));
                    }

                    return Issue(users.First(u => u.Id == id), Field("refresh_token"), null);
                }

                if (Field("grant_type") != "password")
                {
                    throw new ApiRefusal(nameof(Errors.ActionNotAllowed), error: "unsupported_grant_type");
                }

                var user = Find(Field("username"));
                var password = Field("password");

                switch (Field("client_id"))
                {
                    case "appClient":
                        if (user == null || !user.HasPassword(password))
                        {
                            throw new ApiRefusal(nameof(Errors.InvalidLogin));
                        }

                        var refresh = NewToken();
                        refreshTokens[refresh] = user.Id;
                        return Issue(user, refresh, null);

                    case "registerClient":
                        var email = Field("username").Trim();

                        if (user != null)
                        {
                            throw new ApiRefusal(nameof(Errors.UserEmailDuplicate));
                        }

                        if (!email.IsValidEmail())
                        {
                            throw new ApiRefusal(nameof(Errors.InvalidEmail));
                        }

                        CheckPassword(password);
                        user = new ApiUser(users.Count + 1, email);
                        user.SetPassword(password);
                        users.Add(user);
                        return Issue(user, null, null);

                    case "forgotPasswordClient":
                        if (user == null || !resetCodes.TryGetValue(user.Id, out var code) || code.Code != password || code.Expires < DateTime.UtcNow)
                        {
                            throw new ApiRefusal(nameof(Errors.InvalidCode));
                        }

                        resetCodes.Remove(user.Id);
                        var reset = NewToken();
                        resetTokens[reset] = user.Id;
                        return Issue(user, null, reset);

                    default:
                        throw new ApiRefusal(nameof(Errors.ActionNotAllowed), error: "invalid_client");
                }
            }
        }

        /// <summary>
        /// Makes a verification code for the email and "sends" it: the e-mail goes to the console
        /// and the outbox. A new code replaces the earlier one.
        /// </summary>
        public void ForgotPassword(string email)
        {
            lock (gate)
            {
                var user = Find(email) ?? throw new ApiRefusal(nameof(Errors.InvalidEmail));
                var code = Randoms.Generate(Helpers.RandomCandidates.NUM, 6);
                resetCodes[user.Id] = new ResetCode(code, DateTime.UtcNow + CodeLife);

                var mail = new SentEmail(
                    user.Email,
                    EmailTemplates.ForgotPasswordSubject,
                    string.Format(EmailTemplates.EmailTemplate, string.Format(EmailTemplates.ForgotPasswordEmailMessage, code)),
                    string.Format(EmailTemplates.ForgotPasswordMessage, code));
                outbox.Add(mail);
                Console.WriteLine("E-mail to {0}: {1}{2}{3}{2}{4}", mail.To, mail.Subject, Environment.NewLine, mail.Text, mail.Body);
            }
        }

        /// <summary>
        /// Sets a new password with the reset token the forgot-password grant gave to this user;
        /// the token is used up and the user's refresh tokens are revoked.
        /// </summary>
        public void ChangePassword(ApiUser user, ResetPasswordCommand command)
        {
            lock (gate)
            {
                if (command.ResetPasswordToken == null || !resetTokens.TryGetValue(command.ResetPasswordToken, out var id) || id != user.Id)
                {
                    throw new ApiRefusal(nameof(Errors.InvalidCode));
                }

                CheckPassword(command.NewPassword ?? "");
                resetTokens.Remove(command.ResetPasswordToken);
                user.SetPassword(command.NewPassword);

                foreach (var token in refreshTokens.Where(p => p.Value == user.Id).Select(p => p.Key).ToList())
                {
                    refreshTokens.Remove(token);
                }
            }
        }

        #endregion

        #region User

        /// <summary>
        /// Fills the profile of the account the register grant created; replies with its id.
        /// </summary>
        public string Register(ApiUser user, UpdateUserCommand command)
        {
            lock (gate)
            {
                if (!string.IsNullOrEmpty(command.Email) && Key(command.Email) != Key(user.Email))
                {
                    throw new ApiRefusal(nameof(Errors.InvalidEmail));
                }

                user.Name = command.Name;
                user.CompanyName = command.CompanyName;
                user.Designation = command.Designation;
                return user.Id.ToString();
            }
        }

        /// <summary>
        /// False when the new email belongs to another user; null fields are left as they are.
        /// </summary>
        public bool Update(ApiUser user, UpdateUserCommand command)
        {
            lock (gate)
            {
                var owner = Find(command.Email);

                if (owner != null && owner != user)
                {
                    return false;
                }

                user.Email = string.IsNullOrWhiteSpace(command.Email) ? user.Email : command.Email.Trim();
                user.Name = command.Name ?? user.Name;
                user.CompanyName = command.CompanyName ?? user.CompanyName;
                user.Designation = command.Designation ?? user.Designation;
                return true;
            }
        }

        /// <summary>
        /// The profile with its computed flags: ic all goals visited, qt quiz taken, cv a case read
        /// for every main goal the cases have.
        /// </summary>
        public UserDTO Details(ApiUser user)
        {
            lock (gate)
            {
                return new UserDTO
                {
                    Id = user.Id,
                    Email = user.Email,
                    Name = user.Name,
                    CompanyName = user.CompanyName,
                    Designation = user.Designation,
                    IsCertified = IsCertified(user),
                    HasQuizTaken = user.Quiz != null,
                    IsCasesVisited = IsCasesVisited(user)
                };
            }
        }

        public void Feedback(ApiUser user, string text)
        {
            lock (gate) user.Feedback.Add(text);
        }

        /// <summary>
        /// Flagged cases, saved or helpful goals, and the saved maturity scores (null when none).
        /// </summary>
        public FavoritesDTO Favorites(ApiUser user)
        {
            lock (gate)
            {
                return new FavoritesDTO
                {
                    FavoriteCases = seed.Cases.Where(c => user.FlaggedCases.Contains(c.Id)).Select(c => ToDto(c, user)).ToList(),
                    FavoriteGoals = seed.Goals.Where(g => user.SavedGoals.Contains(g.Number) || user.HelpfulGoals.Contains(g.Number)).Select(g => ToDto(g, user)).ToList(),
                    SavedMaturityScores = user.SavedMaturity == null ? null : Scores(user.SavedMaturity)
                };
            }
        }

        #endregion

        #region Cases and goals

        public List<CaseStudiesDTO> Cases(ApiUser user, bool flaggedOnly = false)
        {
            lock (gate) return seed.Cases.Where(c => !flaggedOnly || user.FlaggedCases.Contains(c.Id)).Select(c => ToDto(c, user)).ToList();
        }

        public void FlagCase(ApiUser user, long caseId, bool flagged)
        {
            lock (gate)
            {
                if (flagged && seed.Cases.Any(c => c.Id == caseId))
                {
                    user.FlaggedCases.Add(caseId);
                }
                else if (!flagged)
                {
                    user.FlaggedCases.Remove(caseId);
                }
            }
        }

        /// <summary>
        /// Marks the case read; true when the user has now read a case for every main goal.
        /// </summary>
        public bool ReadCase(ApiUser user, long caseId)
        {
            lock (gate)
            {
                if (seed.Cases.Any(c => c.Id == caseId))
                {
                    user.ReadCases.Add(caseId);
                }

                return IsCasesVisited(user);
            }
        }

        public List<GoalsDTO> Goals(ApiUser user)
        {
            lock (gate) return seed.Goals.OrderBy(g => g.Number).Select(g => ToDto(g, user)).ToList();
        }

        public GoalsDTO Goal(ApiUser user, int number)
        {
            lock (gate) return seed.Goals.Where(g => g.Number == number).Select(g => ToDto(g, user)).FirstOrDefault();
        }

        /// <summary>
        /// Records the visited goals; true when the user has now visited all of them.
        /// </summary>
        public bool VisitGoals(ApiUser user, IEnumerable<long> numbers)
        {
            lock (gate)
            {
                user.VisitedGoals.UnionWith(numbers.Where(n => seed.Goals.Any(g => g.Number == n)).Select(n => (int)n));
                return IsCertified(user);
            }
        }

        /// <summary>
        /// Saves the goal (flag_goal) or marks it helpful; either puts it in the favourites.
        /// </summary>
        public void SaveGoal(ApiUser user, long number, bool helpful)
        {
            lock (gate)
            {
                if (seed.Goals.Any(g => g.Number == number))
                {
                    (helpful ? user.HelpfulGoals : user.SavedGoals).Add((int)number);
                }
            }
        }

        /// <summary>
        /// Clears both saved and helpful, so the goal leaves the favourites.
        /// </summary>
        public void UnsaveGoal(ApiUser user, long number)
        {
            lock (gate)
            {
                user.SavedGoals.Remove((int)number);
                user.HelpfulGoals.Remove((int)number);
            }
        }

        #endregion

        #region Quiz and dilemmas

        public QuestionnaireSetDTO QuestionSet()
        {
            return new QuestionnaireSetDTO
            {
                Id = seed.Quiz.Id,
                Title = seed.Quiz.Title,
                Remarks = seed.Quiz.Remarks,
                Questions = seed.Quiz.Questions.Select((q, i) => new QuestionnaireDTO
                {
                    Id = q.Id,
                    IsActive = true,
                    SortOrder = i + 1,
                    IsTrueFalse = true,
                    Correct_TrueFalseAnswer = q.Answer,
                    Question = q.Question,
                    CorrectAnswerExplanation = q.Explanation,
                    Choices = new List<AnswerDTO>()
                }).ToList()
            };
        }

        public UserQuestionnaireDTO Answers(ApiUser user)
        {
            lock (gate) return user.Quiz;
        }

        /// <summary>
        /// Replaces the user's quiz result: each answer is checked against the seed, unknown
        /// questions are skipped, and the score is the number of right answers.
        /// </summary>
        public void SubmitAnswers(ApiUser user, SubmitAnswersCommand command)
        {
            var answers = command.Answers ?? new SubmitAnswersCommand.Answer[0];
            var result = new UserQuestionnaireDTO
            {
                UserQuestionaireAnswers = seed.Quiz.Questions
                    .Select(q => (q, a: answers.LastOrDefault(a => a.QuestionnaireId == q.Id)))
                    .Where(p => p.a != null)
                    .Select(p => new UserQuestionnaireAnswerDTO { Question = p.q.Question, SelectedTrueFalse = p.a.SelectedTrueFalse, IsCorrect = p.a.SelectedTrueFalse == p.q.Answer })
                    .ToList()
            };
            result.Score = result.UserQuestionaireAnswers.Count(a => a.IsCorrect);

            lock (gate) user.Quiz = result;
        }

        /// <summary>
        /// The subjects with the caller's choice marked (none for a guest).
        /// </summary>
        public List<DilemmaSubjectDTO> DilemmaSubjects(ApiUser user)
        {
            lock (gate)
            {
                return seed.Dilemmas.Select(s => new DilemmaSubjectDTO
                {
                    Id = s.Id,
                    Name = s.Name,
                    Description = s.Description,
                    Question = s.Question,
                    Dilemmas = s.Dilemmas.Select(d => new DilemmaDTO
                    {
                        Id = d.Id,
                        Description = d.Description,
                        Score = d.Score,
                        IsSelected = user != null && user.Dilemmas.TryGetValue(s.Id, out var chosen) && chosen == d.Id
                    }).ToList()
                }).ToList();
            }
        }

        /// <summary>
        /// Makes the dilemma the user's one choice within its subject.
        /// </summary>
        public void SelectDilemma(ApiUser user, long dilemmaId)
        {
            lock (gate)
            {
                var subject = seed.Dilemmas.FirstOrDefault(s => s.Dilemmas.Any(d => d.Id == dilemmaId));

                if (subject != null)
                {
                    user.Dilemmas[subject.Id] = (int)dilemmaId;
                }
            }
        }

        #endregion

        #region Maturity

        public List<MaturityAreaDTO> MaturityAreas()
        {
            return seed.Areas.Select(a => new MaturityAreaDTO
            {
                Id = a.Id,
                Name = a.Name,
                Description = a.Description,
                Questions = a.Questions.Select(q => new MaturityQuestionDTO { Id = q.Id, Question = q.Question, Points = q.Points }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Stores the answers as per-area scores (the points of the question answered yes, else
        /// 0), for the user or, for a guest, under the guest's token.
        /// </summary>
        public void MaturityAnswer(ApiUser user, MaturityAnswerCommand command)
        {
            var ids = command.QuestionIds ?? new int[0];
            var scores = seed.Areas.Select(a => a.Questions.Where(q => ids.Contains(q.Id)).Select(q => q.Points).DefaultIfEmpty(0).Max()).ToArray();

            lock (gate)
            {
                if (user != null)
                {
                    user.Maturity = scores;
                }
                else if (!string.IsNullOrEmpty(command.Token))
                {
                    guestMaturity[command.Token] = scores;
                }
                else
                {
                    throw new ApiRefusal(nameof(Errors.Unauthorized), 401);
                }
            }
        }

        /// <summary>
        /// The scores of a guest's token (which wins when given) or of the user; empty when there
        /// are none.
        /// </summary>
        public List<MaturityScoreDTO> MaturityScore(ApiUser user, string token)
        {
            lock (gate)
            {
                var scores = string.IsNullOrEmpty(token) ? user?.Maturity : guestMaturity.GetValueOrDefault(token);
                return scores == null ? new List<MaturityScoreDTO>() : Scores(scores);
            }
        }

        /// <summary>
        /// With a guest token, takes that submission over as the user's own; then keeps a copy of
        /// the user's current scores as the saved ones.
        /// </summary>
        public void SaveScore(ApiUser user, string token)
        {
            lock (gate)
            {
                if (!string.IsNullOrEmpty(token) && guestMaturity.Remove(token, out var scores))
                {
                    user.Maturity = scores;
                }

                user.SavedMaturity = user.Maturity?.ToArray() ?? user.SavedMaturity;
            }
        }

        public void UnsaveScore(ApiUser user)
        {
            lock (gate) user.SavedMaturity = null;
        }

        /// <summary>
        /// Writes a plain-text report of the user's saved (else current) scores, served at
        /// /files/maturity/{id}.txt; replies with its absolute URL, or "" when there are no scores.
        /// </summary>
        public string MaturityReport(ApiUser user, string baseUrl)
        {
            lock (gate)
            {
                var scores = user.SavedMaturity ?? user.Maturity;

                if (scores == null)
                {
                    return "";
                }

                var name = NewToken() + ".txt";
                files[name] = $"Maturity feedback for {user.Name}{Environment.NewLine}{Environment.NewLine}" + string.Concat(Scores(scores).Select(s =>
                    $"{s.AreaName}: {s.Score} of 5 (average {s.Average:0.0}){Environment.NewLine}{s.Feedback}{Environment.NewLine}{Environment.NewLine}"));
                return $"{baseUrl}/files/maturity/{name}";
            }
        }

        public string File(string name)
        {
            lock (gate) return files.GetValueOrDefault(name);
        }

        #endregion

        public void AddLog(ApiUser user, AddLogCommand command)
        {
            lock (gate) log.Add(new LogEntry(user?.Id, (int)command.Type, command.ReferenceId, DateTime.UtcNow));
        }

        /// <summary>
        /// Emails are matched trimmed and case-insensitively.
        /// </summary>
        ApiUser Find(string email)
        {
            return users.FirstOrDefault(u => Key(u.Email) == Key(email));
        }

        static string Key(string email)
        {
            return email?.Trim().ToLowerInvariant();
        }

        static string NewToken()
        {
            return Randoms.Generate(Helpers.RandomCandidates.ALPHANUM, 40);
        }

        static void CheckPassword(string password)
        {
            if (password.Length < Constant.MinimumPasswordLength)
            {
                throw new ApiRefusal(nameof(Errors.PasswordLengthValidation));
            }

            if (!password.Any(char.IsLetter) || !password.Any(char.IsDigit))
            {
                throw new ApiRefusal(nameof(Errors.PasswordFormatInvalid));
            }
        }

        TokenReply Issue(ApiUser user, string refreshToken, string resetToken)
        {
            var token = NewToken();
            accessTokens[token] = new AccessGrant(user.Id, DateTime.UtcNow + AccessLife);

            return new TokenReply
            {
                AccessToken = token,
                ExpiresIn = (int)AccessLife.TotalSeconds,
                RefreshToken = refreshToken,
                ResetPasswordToken = resetToken
            };
        }

        bool IsCertified(ApiUser user)
        {
            return seed.Goals.All(g => user.VisitedGoals.Contains(g.Number));
        }

        bool IsCasesVisited(ApiUser user)
        {
            return seed.Cases.GroupBy(c => c.MainGoal).All(g => g.Any(c => user.ReadCases.Contains(c.Id)));
        }

        /// <summary>
        /// One entry per area, in area order; the average is over every stored submission, users'
        /// and guests'.
        /// </summary>
        List<MaturityScoreDTO> Scores(int[] scores)
        {
            var all = users.Select(u => u.Maturity).Where(m => m != null).Concat(guestMaturity.Values).ToList();

            return seed.Areas.Select((a, i) => new MaturityScoreDTO
            {
                AreaName = a.Name,
                Score = scores[i],
                Average = all.Average(m => m[i]),
                Feedback = a.Feedback[scores[i]]
            }).ToList();
        }

        CaseStudiesDTO ToDto(SeedCase c, ApiUser user)
        {
            return new CaseStudiesDTO
            {
                Id = c.Id,
                Company = c.Company,
                Tagline = c.Tagline,
                Description = c.Content.ToString(Formatting.None),
                Description2 = c.Content2.ToString(Formatting.None),
                PdfPath = c.PdfPath,
                Color = c.Color,
                MainGoal = c.MainGoal,
                GoalTitle = seed.Goals.First(g => g.Number == c.MainGoal).Title,
                Goals = c.Goals,
                Segments = c.Segments,
                IsFlagged = user != null && user.FlaggedCases.Contains(c.Id),
                IsGoalFlaggedAsHelpful = user != null && user.HelpfulGoals.Contains(c.MainGoal),
                IsRead = user != null && user.ReadCases.Contains(c.Id)
            };
        }

        GoalsDTO ToDto(SeedGoal g, ApiUser user)
        {
            return new GoalsDTO
            {
                Id = g.Number,
                Title = g.Title,
                Subtitle = g.Subtitle,
                Overview = g.Overview,
                Url = g.Url,
                GoalNo = g.Number,
                Color = g.Color,
                Targets = g.Targets.ToString(Formatting.None),
                Facts = g.Facts.ToString(Formatting.None),
                IsFlaggedAsHelpful = user != null && user.HelpfulGoals.Contains(g.Number),
                IsFavorite = user != null && user.SavedGoals.Contains(g.Number)
            };
        }

        record AccessGrant(long UserId, DateTime Expires);

        record ResetCode(string Code, DateTime Expires);
    }

    /// <summary>
    /// A user of the stand-in backend and everything stored for them. The password is kept as a
    /// salted PBKDF2 hash.
    /// </summary>
    public sealed class ApiUser
    {
        byte[] salt;
        byte[] hash;

        public ApiUser(long id, string email)
        {
            Id = id;
            Email = email;
        }

        public long Id { get; }
        public string Email { get; internal set; }
        public string Name { get; internal set; }
        public string CompanyName { get; internal set; }
        public string Designation { get; internal set; }
        public HashSet<long> FlaggedCases { get; } = new HashSet<long>();
        public HashSet<long> ReadCases { get; } = new HashSet<long>();
        public HashSet<int> SavedGoals { get; } = new HashSet<int>();
        public HashSet<int> HelpfulGoals { get; } = new HashSet<int>();
        public HashSet<int> VisitedGoals { get; } = new HashSet<int>();

        /// <summary>
        /// The chosen dilemma id per dilemma subject id.
        /// </summary>
        public Dictionary<int, int> Dilemmas { get; } = new Dictionary<int, int>();

        /// <summary>
        /// The quiz result, null until the quiz is submitted.
        /// </summary>
        public UserQuestionnaireDTO Quiz { get; internal set; }

        /// <summary>
        /// The current maturity score per area (in area order), and the saved copy.
        /// </summary>
        public int[] Maturity { get; internal set; }
        public int[] SavedMaturity { get; internal set; }
        public List<string> Feedback { get; } = new List<string>();

        internal void SetPassword(string password)
        {
            salt = RandomNumberGenerator.GetBytes(16);
            hash = Hash(password, salt);
        }

        internal bool HasPassword(string password)
        {
            return hash != null && CryptographicOperations.FixedTimeEquals(hash, Hash(password, salt));
        }

        static byte[] Hash(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
        }
    }

    /// <summary>
    /// The token endpoint's reply, with the names the app's AuthData reads.
    /// </summary>
    public sealed class TokenReply
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; } = "Bearer";

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token", NullValueHandling = NullValueHandling.Ignore)]
        public string RefreshToken { get; set; }

        [JsonProperty("resetPassword_token", NullValueHandling = NullValueHandling.Ignore)]
        public string ResetPasswordToken { get; set; }
    }

    /// <summary>
    /// A refused request, answered with its status (400 unless said) and SolroNo.Core's Errors
    /// text under Key: as an ErrorDTO, or on the token endpoint as an OAuth error named Error.
    /// </summary>
    public sealed class ApiRefusal : Exception
    {
        public ApiRefusal(string key, int status = 400, string error = "invalid_grant") : base(key)
        {
            Key = key;
            Status = status;
            Error = error;
        }

        public string Key { get; }
        public int Status { get; }
        public string Error { get; }
    }

    /// <summary>
    /// An e-mail the backend "sent": the HTML body built from EmailTemplates and its plain-text
    /// form.
    /// </summary>
    public sealed record SentEmail(string To, string Subject, string Body, string Text);

    /// <summary>
    /// A log/add entry: the user (null for a guest), the log type as sent, and the goal or case id.
    /// </summary>
    public sealed record LogEntry(long? UserId, int Type, long ReferenceId, DateTime Time);
}
