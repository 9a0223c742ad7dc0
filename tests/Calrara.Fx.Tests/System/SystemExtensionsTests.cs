/*
 * Unit tests for the HTTP response validation extensions, the JSON helpers, SafeFireAndForget,
 * None and AsyncLazy. The responses are built in memory, so no server is involved.
 */
using Calrara.Fx.Models.Shared;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using Xunit;

namespace Calrara.Fx.Tests.System
{
    public class SystemExtensionsTests
    {
        /// <summary>
        /// A null body becomes empty string content, so the content is never null.
        /// </summary>
        private static HttpResponseMessage Response(HttpStatusCode status, string body) => new(status) { Content = new StringContent(body ?? "") };

        [Fact]
        public async Task ValidationReadsASuccessfulEnvelope()
        {
            // A success envelope yields its data field as the requested type.
            var data = await Response(HttpStatusCode.OK, "{\"success\":true,\"data\":[1,2]}").ValidateAsApiResponseAsync<int[]>();
            var text = await Response(HttpStatusCode.OK, "plain").ValidateAndGetResponseAsStringAsync();

            Assert.Equal(new[] { 1, 2 }, data);
            Assert.Equal("plain", text);
        }

        /// <summary>
        /// 401 and 403 map to UnauthorizedAccessException without the body; 404 maps to
        /// KeyNotFoundException and other failures to plain Exception, and both of those append the
        /// body.
        /// </summary>
        [Theory]
        [InlineData(HttpStatusCode.Unauthorized, typeof(UnauthorizedAccessException), "Error occurred in Call - the response from server was: 401 - Unauthorized")]
        [InlineData(HttpStatusCode.Forbidden, typeof(UnauthorizedAccessException), "Error occurred in Call - the response from server was: 403 - Forbidden")]
        [InlineData(HttpStatusCode.NotFound, typeof(KeyNotFoundException), "Error occurred in Call - the response from server was: 404 - Not Found - body: no such item")]
        [InlineData(HttpStatusCode.BadGateway, typeof(Exception), "Error occurred in Call - the response from server was: 502 - Bad Gateway - body: no such item")]
        public async Task FailedStatusesThrowTheirException(HttpStatusCode status, Type exceptionType, string message)
        {
            var error = await Assert.ThrowsAnyAsync<Exception>(async () => await Response(status, "no such item").ValidateAsApiResponseAsync("Call"));

            // ThrowsAnyAsync also accepts derived types, so the exact type is compared here.
            Assert.Equal(exceptionType, error.GetType());
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public async Task AnEmptyBodyOrAFailedEnvelopeThrows()
        {
            var empty = await Assert.ThrowsAsync<Exception>(async () => await Response(HttpStatusCode.OK, "").ValidateAndGetApiResponseAsync("Call"));
            // A success flag of false throws with the server's error message, even though the HTTP
            // status is 200.
            var failed = await Assert.ThrowsAsync<Exception>(async () => await Response(HttpStatusCode.OK, "{\"success\":false,\"responseCode\":1,\"errorMessage\":\"bad\"}").ValidateAndGetApiResponseAsync<int>("Call"));

            Assert.Equal("Error occurred in Call - the response from server was empty", empty.Message);
            Assert.Equal("Error occurred in Call - ServerError: bad", failed.Message);
            // Reading empty content as JSON gives null rather than throwing.
            Assert.Null(await new StringContent("").ReadAsJsonAsync<ApiResponse>());
        }

        [Fact]
        public void JsonSerializerExtensionsUseCamelCaseByDefault()
        {
            var json = new { FirstName = "Ada" }.Serialize();

            Assert.Equal("{\"firstName\":\"Ada\"}", json);
            Assert.Equal("Ada", json.Deserialize<Person>().FirstName);
            // Default JsonSerializerOptions match names case-sensitively, so "firstName" does not
            // bind to FirstName and the value stays null.
            Assert.Null(json.Deserialize<Person>(new JsonSerializerOptions()).FirstName);
        }

        private class Person
        {
            public string FirstName { get; set; }
        }

        [Fact]
        public async Task SafeFireAndForgetHandsTheErrorToTheHandler()
        {
            var handled = new TaskCompletionSource<Exception>();

            // The faulted Task's exception reaches the handler, which completes the
            // TaskCompletionSource that the test then awaits.
            Task.FromException(new InvalidOperationException("task")).SafeFireAndForget(handled.SetResult);
            ValueTask.FromException(new InvalidOperationException("value task")).SafeFireAndForget(e => { });

            Assert.Equal("task", (await handled.Task).Message);
        }

        [Fact]
        public async Task SmallExtensions()
        {
            var runs = 0;
            // The factory increments runs; awaiting twice yields 1 both times, so the factory ran
            // only once.
            var lazy = new AsyncLazy<int>(() => Task.FromResult(++runs));

            Assert.True(Array.Empty<int>().None());
            Assert.False(new[] { 1 }.None());
            // With a predicate, None is true when no element matches: neither 1 nor 2 is greater
            // than 2.
            Assert.True(new[] { 1, 2 }.None(x => x > 2));
            Assert.Equal(1, await lazy);
            Assert.Equal(1, await lazy);
        }
    }
}
