/*
 * Names the two HTTP verbs, with Get = 0 and Post = 1.
 */
using Newtonsoft.Json.Linq;
using DrareTra.Utilities;

namespace DrareTra.Net
{
    public enum HttpMethod
    {
        Get,
        Post
    }
}
