using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace AnalyzerFx.TestEnv
{
    public static class TestEnvHelper
    {
        /// <summary>
        /// Used for initializer code into tests configuration. 
        /// Checks if the environment variable does not exist, and if that is the case, gets the setting from the TestContext/Properties.
        /// </summary>
        public static void ApplySetting<T>(TestContext context, string settingName, Action<T> applySettingAction)
        {
            // An environment variable takes precedence over the TestContext property of the same
            // name.
            var variable = Environment.GetEnvironmentVariable(settingName);
            if (variable == null)
            {
                variable = (string)context.Properties[settingName];
            }
            if (variable != null)
            {
                T convertedValue;
                // Only string, bool and int are converted. Other types throw, but only when a
                // value exists.
                if (typeof(T) == typeof(string))
                {
                    convertedValue = (T)(object)variable;
                }
                else if (typeof(T) == typeof(bool))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case. "1" throws
                    // FormatException.
                    convertedValue = (T)(object)Convert.ToBoolean(variable);
                }
                else if (typeof(T) == typeof(int))
                {
                    convertedValue = (T)(object)Convert.ToInt32(variable);
                }
                else
                {
                    throw new NotSupportedException("getSetting: The specified type is not supported");
                }
                applySettingAction(convertedValue);
            }
            // Logged even when no value was found, with nothing after the colon.
            context.WriteLine(settingName + ": " + variable);
        }
    }
}
