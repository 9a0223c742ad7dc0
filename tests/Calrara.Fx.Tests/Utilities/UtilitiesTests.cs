/*
 * Runs smoke tests over the smaller static helpers: hashing and slugs, culture lookup, API
 * response envelopes, error-logging wrappers, polling, file reads and names, enum attributes, type
 * scanning and backend-runtime checks. Each test builds its inputs inline and asserts on returned
 * values. The Context stub at the end supplies only the environment that the runtime checks read.
 */
using Calrara.Fx.Contexts;
using Calrara.Fx.Models.Contexts;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Utilities;
using Microsoft.Extensions.Logging;
using System.Runtime.Serialization;
using System.Text;
using Xunit;
using static Calrara.Fx.Models.Environment.EnvironmentType;

namespace Calrara.Fx.Tests.Utilities
{
    public class UtilitiesTests
    {
        [Fact]
        public void CommonUtilsHashesMarksAndSlugs()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CommonUtils.CreateMd5Hash("abc"));
            // Hashing an object equals hashing its JSON text, so objects are serialized before
            // hashing; a null object gives an empty string.
            Assert.Equal(CommonUtils.CreateMd5Hash("{\"A\":1}"), CommonUtils.CreateMd5Hash(new { A = 1 }));
            Assert.Equal("", CommonUtils.CreateMd5Hash((object)null));
            Assert.Equal("$Localize:Title;", CommonUtils.GetLocalizedText("Title"));
            // Case is lowered, edge spaces and punctuation are dropped, and ö becomes o.
            Assert.Equal("hello-world", CommonUtils.MakeFriendlyUrl(" Hello, Wörld! "));
            // With false, inner underscores and separate hyphens survive: the two spaces and the
            // slash run yield three hyphens. Leading underscores are still trimmed, æ is dropped
            // and å becomes a.
            Assert.Equal("blabr_pa---tur", CommonUtils.MakeFriendlyUrl("__Blabær_på  / tur", false));
        }

        [Fact]
        public void CultureUtilsListsTenantLanguagesAndFindsThem()
        {
            var languages = CultureUtils.GetAllTenantLanguages();

            // One entry per LanguageTag value is expected, so adding a tag changes the count.
            Assert.Equal(Enum.GetValues<LanguageTag>().Length, languages.Count);
            Assert.Equal(1044, CultureUtils.GetCultureInfo(LanguageTag.nb).LCID);
            Assert.Equal("Norsk Bokmål (Norge)", CultureUtils.GetCultureInfo(1044).DisplayName);
            // Lookup works by tag or by LCID, and an LCID with no matching tenant language yields
            // null.
            Assert.Equal(LanguageTag.sma, CultureUtils.GetCultureInfo(6203).Name);
            Assert.Null(CultureUtils.GetCultureInfo(1));
        }

        [Fact]
        public void ApiUtilsBuildsEnvelopes()
        {
            var error = ApiUtils.CreateErrorResponse(new InvalidOperationException("boom"));
            var unauthorized = ApiUtils.CreateUnauthorizedResponse<int>(new UnauthorizedAccessException(" "));
            var success = ApiUtils.CreateSuccessResponse(5);

            Assert.False(error.Success);
            Assert.Equal(("boom", ApiResponseCodes.ServerError), (error.ErrorMessage, error.ResponseCode));
            // A blank exception message falls back to the fixed text "Unauthorized".
            Assert.Equal(("Unauthorized", ApiResponseCodes.UnAuthorized), (unauthorized.ErrorMessage, unauthorized.ResponseCode));
            // EnsureSuccessCode turns an unauthorized envelope back into an exception, while the
            // success envelope below passes silently.
            Assert.Throws<UnauthorizedAccessException>(() => ApiUtils.CreateUnauthorizedResponse().EnsureSuccessCode());
            Assert.True(success.Success);
            Assert.Equal(5, success.Data);
            ApiUtils.CreateSuccessResponse().EnsureSuccessCode();
        }

        [Fact]
        public async Task HttpUtilsLogsAndRethrowsOrWrapsTheError()
        {
            var logger = new ListLogger();

            // EnsureErrorLogged logs the inner failure and throws a new Exception carrying only
            // the caller's message.
            var rethrown = await Assert.ThrowsAsync<Exception>(async () => await HttpUtils.EnsureErrorLogged<int>(logger, "failed to read", () => throw new InvalidOperationException("inner")));
            var envelope = await logger.EnsureApiErrorLogged<int>("failed to send", () => throw new InvalidOperationException("inner"));
            // A call that succeeds is neither logged nor wrapped, which is why Entries holds
            // exactly two lines.
            var passed = await logger.EnsureApiErrorLogged(" never", () => ValueTask.FromResult(new ApiResponse()));

            Assert.Equal("failed to read", rethrown.Message);
            Assert.Equal(("failed to send", ApiResponseCodes.ServerError, false), (envelope.ErrorMessage, envelope.ResponseCode, envelope.Success));
            Assert.True(passed.Success);
            // Each entry is the caller's message, a colon, then the inner exception's message.
            Assert.Equal(new[] { "failed to read: inner", "failed to send: inner" }, logger.Entries);
        }

        [Fact]
        public async Task TimerUtilsPollsUntilDoneOrTimeoutAndRethrows()
        {
            var calls = 0;
            // The callback stores its result on the shared state and ends polling by setting
            // ShouldStop; here the third call stops it, so 3 comes back.
            var done = await TimerUtils.PollingForActionCompletedAsync<int>(state =>
            {
                state.Result = ++calls;
                state.ShouldStop = calls == 3;
                return Task.CompletedTask;
            }, 0, 60);
            // With both arguments zero, polling ends after the first pass and returns whatever
            // partial result the callback set.
            var timedOut = await TimerUtils.PollingForActionCompletedAsync<string>(async state =>
            {
                await Task.Delay(20);
                state.Result = "partial";
            }, 0, 0);

            Assert.Equal(3, done);
            Assert.Equal("partial", timedOut);
            // An exception thrown by the callback propagates to the caller unchanged instead of
            // being swallowed.
            await Assert.ThrowsAsync<InvalidOperationException>(async () => await TimerUtils.PollingForActionCompletedAsync<int>(_ => throw new InvalidOperationException(), 0, 60));
        }

        [Fact]
        public async Task FileUtilsReadsAnOpenFileAndFormatsNames()
        {
            var path = Path.GetTempFileName();
            // The writer keeps the file open with FileShare.ReadWrite, so the read must succeed
            // while this handle is still held.
            using (var writer = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                writer.Write(Encoding.UTF8.GetBytes("still open"));
                writer.Flush();

                Assert.Equal("still open", await FileUtils.ReadAllTextWithoutLockAsync(path));
            }
            // Deleting only after the using block closes the handle avoids a sharing failure.
            File.Delete(path);

            // Dots in the base name become hyphens and it is lowered, while the extension keeps
            // its case.
            Assert.Equal("a-b-c.TXT", FileUtils.FormatFileName("A.b-c.TXT"));
            // Spaces and brackets collapse into single hyphens, so "(1)" becomes "1-".
            Assert.Equal("my-file-1-.pdf", FileUtils.FormatFileName("My file (1).pdf"));
        }

        private enum Colour
        {
            [EnumMember(Value = "dark-red")] DarkRed,
            Plain
        }

        [Fact]
        public void EnumAndAppDomainUtils()
        {
            Assert.Equal("dark-red", Colour.DarkRed.GetEnumMemberValue());
            Assert.Null(Colour.Plain.GetEnumMemberValue());
            // An undefined enum value and a member without EnumMember both give null rather than
            // throwing.
            Assert.Null(((Colour)7).GetEnumMemberValue());
            Assert.Contains(typeof(CommonUtils), AppDomainUtils.AllTypes);
            // AllTypes includes the library's own types but not framework types such as string.
            Assert.DoesNotContain(typeof(string), AppDomainUtils.AllTypes);
        }

#pragma warning disable CS0618, CS0612
        [Fact]
        public void EnvironmentUtilsTellsTheBackendRuntime()
        {
            var online = new Context { Environment = new CalraraEnvironmentContext { BackendRuntime = CalraraBackendRuntimes.M365 } };
            var onprem = new Context { Environment = new CalraraEnvironmentContext { BackendRuntime = CalraraBackendRuntimes.SharePointServer } };

            // IsOnline and IsOnprem read only Environment.BackendRuntime, so a context with
            // nothing else set is enough.
            Assert.Equal((true, false), (EnvironmentUtils.IsOnline(online), EnvironmentUtils.IsOnprem(online)));
            Assert.Equal((false, true), (EnvironmentUtils.IsOnline(onprem), EnvironmentUtils.IsOnprem(onprem)));
            Assert.True(online.Environment.IsBackendM365());
            Assert.True(onprem.Environment.IsBackendSharePointServer());
        }
#pragma warning restore CS0618, CS0612

        /// <summary>
        /// A minimal ICalraraContext for the runtime checks; SetToAnonymousIdentity throws, so any
        /// call to it fails the test.
        /// </summary>
        private class Context : ICalraraContext
        {
            public AuthenticatableIdentity Identity { get; set; }
            public CalraraEnvironmentContext Environment { get; set; }
            public void SetToAnonymousIdentity() => throw new NotSupportedException();
        }
    }
}
