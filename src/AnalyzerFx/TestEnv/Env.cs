/*
 * Mutable process-wide defaults: a relative root path and a disabled flag.
 */
namespace AnalyzerFx.TestEnv
{
    public static class Env
    {
        public static string RootPath = @"solution";
        public static bool AddObdaTroSuccessIndicator = false;
    }
}
