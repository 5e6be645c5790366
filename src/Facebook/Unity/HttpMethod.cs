/*
 * Three HTTP verbs for requests, GET first, so it is the default value.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
