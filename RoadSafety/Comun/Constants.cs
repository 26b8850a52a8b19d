/*
 * Holds the API base address, read from an environment variable when it is set, and two route
 * templates built from it.
 */
namespace RoadSafety.Comun
{
    public class Constants
    {
        public Constants()
        {
        }

        public static string BaseAddress = System.Environment.GetEnvironmentVariable("ROADSAFETY_API") ?? "https://portal-api.example";

        /// <summary>
        /// Static field initializers run in textual order, so BaseAddress must stay above these two
        /// templates.
        /// </summary>
        public static string RouteUrl = BaseAddress + "/apiportalsafetyv2/api/{0}/{1}";
        public static string RouteUrl2 = BaseAddress + "/apiportalsafetyv2/api/{0}/{1}/{2}";
    }

}
