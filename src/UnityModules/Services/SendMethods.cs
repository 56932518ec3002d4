/*
 * HTTP methods for sending requests; POST is its only member.
 */
namespace UnityModules.Services
{
    public enum SendMethods
    {
        POST
    }
}
