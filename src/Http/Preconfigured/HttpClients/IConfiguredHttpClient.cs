using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using StringContent = System.Net.Http.StringContent;

namespace Calrara.Fx.Http.Preconfigured.HttpClients;

public interface IConfiguredHttpClient
{
    /// <summary>
    /// Wraps a <see cref="HttpRequestMessage">request message</see> by:<br/>
    /// <blockquote>
    /// Modifying the request's URI to include a specific service route<br/>
    /// Modifying the request headers by adding or updating specific header information<br/>
    /// <br/>
    /// Note: The <paramref name="requestUri"/> should be a relative URL and the <paramref name="method"/> must be a valid <see cref="HttpMethod">method</see> (i.e. not a <see cref="HttpMethod.Connect"/> or alike),
    /// using method <see cref="HttpMethod.Connect"/> still throws an <code>System.Net.Http.HttpRequestException</code>
    /// </blockquote>
    /// </summary>
    ValueTask<HttpRequestMessage> CreateRequestAsync(string requestUri, HttpMethod method);

    /// <summary>
    /// Sends the request message to an endpoint and applies client configuration.<br/>
    /// Note: Use the <see cref="CreateRequestAsync"/>  method to create a <paramref name="request"/>, since that will apply configuration to it.
    /// </summary>
    ValueTask<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a GET request to an endpoint configured by the client.
    /// </summary>
    ValueTask<HttpResponseMessage> GetAsync(string requestUri, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a POST request to an endpoint configured by the client.
    /// </summary>
    ValueTask<HttpResponseMessage> PostAsJsonAsync<T>(string requestUri, T value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a POST request to an endpoint configured by the client.
    /// Simply wraps the <see cref="HttpContent"/> in a <see cref="StringContent"/> with json encoding, if the <paramref name="content"/> is not already of type <see cref="StringContent"/>.
    /// </summary>
    ValueTask<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a PUT request to an endpoint configured by the client.
    /// </summary>
    ValueTask<HttpResponseMessage> PutAsJsonAsync<T>(string requestUri, T value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a PUT request to an endpoint configured by the client.
    /// Simply wraps the <see cref="HttpContent"/> in a <see cref="StringContent"/> with json encoding, if the <paramref name="content"/> is not already of type <see cref="StringContent"/>.
    /// </summary>
    ValueTask<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a PATCH request to an endpoint configured by the client.
    /// </summary>
    ValueTask<HttpResponseMessage> PatchAsJsonAsync<T>(string requestUri, T value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a PATCH request to an endpoint configured by the client.
    /// Simply wraps the <see cref="HttpContent"/> in a <see cref="StringContent"/> with json encoding, if the <paramref name="content"/> is not already of type <see cref="StringContent"/>.
    /// </summary>
    ValueTask<HttpResponseMessage> PatchAsync(string requestUri, HttpContent content, TimeSpan? timeout = null);

    /// <summary>
    /// Sends a DELETE request to an endpoint configured by the client.
    /// </summary>
    ValueTask<HttpResponseMessage> DeleteAsync(string requestUri, TimeSpan? timeout = null);

    #region Configuration 

    /// <summary>
    /// Adds an <see cref="HttpRequestConfiguration">HttpRequestConfiguration</see> to this configured http client.<br/>
    /// All configurations applies for all requests, that uses this client instance.
    /// </summary>
    IConfiguredHttpClient AddHttpRequestConfiguration(HttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false);

    /// <summary>
    /// Adds an <see cref="IHttpRequestConfiguration">IHttpRequestConfiguration</see> to this configured http client.<br/>
    /// All configurations applies for all requests, that uses this client instance.
    /// </summary>
    IConfiguredHttpClient AddHttpRequestConfiguration(IHttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false);

    /// <summary>
    /// Adds an <see cref="IAsyncHttpRequestConfiguration">IAsyncHttpRequestConfiguration</see> to this client.<br/>
    /// All configurations applies for all requests, that uses this client instance.
    /// </summary>
    IConfiguredHttpClient AddHttpRequestConfiguration(IAsyncHttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false);

    /// <summary>
    /// Clears this client from any <see cref="HttpRequestConfiguration"/>(s), that has been added.
    /// </summary>
    IConfiguredHttpClient ClearHttpRequestConfiguration();

    /// <summary>
    /// Removes an <see cref="HttpRequestConfiguration">HttpRequestConfiguration</see> from this configured http client. 
    /// </summary>
    IConfiguredHttpClient RemoveHttpRequestConfiguration(HttpRequestConfiguration requestConfig);

    /// <summary>
    /// Removes an <see cref="IHttpRequestConfiguration">IHttpRequestConfiguration</see> from this configured http client. 
    /// </summary>
    IConfiguredHttpClient RemoveHttpRequestConfiguration(IHttpRequestConfiguration requestConfig);

    /// <summary>
    /// Removes an <see cref="IAsyncHttpRequestConfiguration">IAsyncHttpRequestConfiguration</see> from this configured http client. 
    /// </summary>
    IConfiguredHttpClient RemoveHttpRequestConfiguration(IAsyncHttpRequestConfiguration requestConfig);

    /// <summary>
    /// Add headers to the client.<br/>
    /// If <paramref name="overWrite"/> is specified and an header with an existing key is added, the old header will be removed.
    /// </summary>
    IConfiguredHttpClient AddHeaders(HttpRequestConfigurationHeaders headers, bool overWrite = false);

    /// <summary>
    /// Add headers to the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and an header with an existing key is added, the old header will be removed.
    /// </summary>
    IConfiguredHttpClient AddHeaders(IHttpRequestConfiguration requestConfigToAddHeadersFrom, bool overWrite = false);

    /// <summary>
    /// Add headers to the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and an header with an existing key is added, the old header will be removed.
    /// </summary>
    IConfiguredHttpClient AddHeaders(IAsyncHttpRequestConfiguration requestConfigToAddHeadersFrom, bool overWrite = false);

    /// <summary>
    /// Remove headers from the client.
    /// </summary>
    IConfiguredHttpClient RemoveHeaders(params string[] headerNames);

    /// <summary>
    /// Remove headers from the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.
    /// </summary>
    IConfiguredHttpClient RemoveHeaders(IHttpRequestConfiguration removeRequestConfigHeaders);

    /// <summary>
    /// Remove headers from the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.
    /// </summary>
    IConfiguredHttpClient RemoveHeaders(IAsyncHttpRequestConfiguration removeRequestConfigHeaders);

    /// <summary>
    /// Remove all headers from the client.
    /// </summary>
    IConfiguredHttpClient RemoveAllHeaders();

    /// <summary>
    /// Add query parameters to the client.<br/>
    /// If <paramref name="overWrite"/> is specified and a query parameter with an existing key is added, the old parameter will be removed.
    /// </summary>
    IConfiguredHttpClient AddQueryParameters(HttpRequestConfigurationQueryParameters queryParameters, bool overWrite = false);

    /// <summary>
    /// Add a query parameter to the client with <paramref name="paramName"/> as key and <paramref name="paramValue"/> as the value.<br/>
    /// If <paramref name="overWrite"/> is specified and a query parameter with an existing key is added, the old parameter will be removed.
    /// </summary>
    IConfiguredHttpClient AddQueryParameters(string paramName, string paramValue, bool overWrite = false);

    /// <summary>
    /// Add query parameters to the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and a query parameter with an existing key is added, the old parameter will be removed.
    /// </summary>
    IConfiguredHttpClient AddQueryParameters(IHttpRequestConfiguration requestConfigToAddQueryFrom, bool overWrite = false);

    /// <summary>
    /// Add query parameters to the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and a query parameter with an existing key is added, the old parameter will be removed.
    /// </summary>
    IConfiguredHttpClient AddQueryParameters(IAsyncHttpRequestConfiguration requestConfigToAddQueryFrom, bool overWrite = false);

    /// <summary>
    /// Remove query parameters from the client.
    /// </summary>
    IConfiguredHttpClient RemoveQueryParameters(params string[] queryParamNames);

    /// <summary>
    /// Remove query parameters from the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.
    /// </summary>
    IConfiguredHttpClient RemoveQueryParameters(IHttpRequestConfiguration removeRequestConfigQueryParams);

    /// <summary>
    /// Remove query parameters from the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.
    /// </summary>
    IConfiguredHttpClient RemoveQueryParameters(IAsyncHttpRequestConfiguration removeRequestConfigQueryParams);

    /// <summary>
    /// Remove all query parameters from the client.
    /// </summary>
    IConfiguredHttpClient RemoveAllQueryParameters();

    /// <summary>
    /// Add cookies to the client.<br/>
    /// If <paramref name="overWrite"/> is specified and a cookie with an existing key is added, the old cookie will be removed.
    /// </summary>
    IConfiguredHttpClient AddCookies(HttpRequestConfigurationCookies cookies, bool overWrite = false);

    /// <summary>
    /// Add cookies to the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and a cookie with an existing key is added, the old cookie will be removed.
    /// </summary>
    IConfiguredHttpClient AddCookies(IHttpRequestConfiguration requestConfigToAddCookiesFrom, bool overWrite = false);

    /// <summary>
    /// Add cookies to the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.<br/>
    /// If <paramref name="overWrite"/> is specified and a cookie with an existing key is added, the old cookie will be removed.
    /// </summary>
    IConfiguredHttpClient AddCookies(IAsyncHttpRequestConfiguration requestConfigToAddCookiesFrom, bool overWrite = false);

    /// <summary>
    /// Remove cookies from the client.<br/>
    /// </summary>
    IConfiguredHttpClient RemoveCookies(params string[] cookieNames);

    /// <summary>
    /// Remove cookies to the client from a <see cref="IHttpRequestConfiguration">request configuration</see>.<br/>
    /// </summary>
    IConfiguredHttpClient RemoveCookies(IHttpRequestConfiguration removeRequestConfigCookies);

    /// <summary>
    /// Remove cookies to the client from a <see cref="IAsyncHttpRequestConfiguration">async request configuration</see>.<br/>
    /// </summary>
    IConfiguredHttpClient RemoveCookies(IAsyncHttpRequestConfiguration removeRequestConfigCookies);

    /// <summary>
    /// Remove all cookies from the client
    /// </summary>
    IConfiguredHttpClient RemoveAllCookies();

    #endregion
}
