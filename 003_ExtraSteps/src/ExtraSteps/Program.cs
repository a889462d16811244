/*
 * Program entry point: parses name=value arguments and, only when ExtraStepsState equals install,
 * removes earlier versions. It returns exit code 1 if any removal failed and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnagitBA;

namespace ExtraSteps
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Convert the args into a Dictionary
            var argMap = new Dictionary<string, string>();
            args.ToList().ForEach(a =>
            {
                var splitArgs = a.Split('=');
                // An argument without exactly one '=' is dropped; for example a=b=c splits into
                // three parts. A repeated name makes Add throw.
                if (splitArgs.Length == 2)
                {
                    argMap.Add(splitArgs[0], splitArgs[1]);
                }
            });

            // Both the key lookup and the value test are case-sensitive, so
            // ExtraStepsState=Install does nothing and returns 0.
            if (argMap.ContainsKey(Constants.ExtraStepsState) && argMap[Constants.ExtraStepsState] == Constants.ExtraStepsInstallState)
            {
                if (!PreviousSnagitDetection.DetectAndUninstallPreviousVersions())
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
