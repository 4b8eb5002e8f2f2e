/*
 * Reads the installer's command line in two ways: GetServiceArguments returns the positional
 * service settings and the start type, and GetConfigArgs builds a RecoverySection from the -action
 * and -failure switches. The positional arguments are what is left after GetUntypedArgumentList
 * drops switch arguments and the type= and delayMilliseconds= pieces that follow an -action. The
 * regex fields and the invalidValues patterns are the only instance state and are read-only, so
 * the two public entry points can be called in either order. Problems are written to
 * Logger.Instance and reported as a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixdalin.Vms.Core.ServiceInstaller.Configuration;
using Ixdalin.Win32;

namespace Ixdalin.Vms.Core.ServiceInstaller.CmdArgs
{
    public class CmdArgsParser
    {
        /// <summary>
        /// Group 2 captures the action type word and group 3 its delay digits; one switch may span
        /// several arguments because GetConfigArgs joins them with line breaks, which \s matches.
        /// </summary>
        private readonly Regex actionRegex = new Regex(@"([-/]action\s+type\s*=\s*(\w+)\s*delayMilliseconds\s*=\s*(\d+))", RegexOptions.Compiled);

        /// <summary>
        /// Group 2 is the parameter name right after "failure" and group 3 is the value, which
        /// stops at the next line break.
        /// </summary>
        private readonly Regex failureRegex = new Regex(@"([-/]failure(\w+)\s*=[^\S\n]*([^\n]+))", RegexOptions.Compiled);

        private readonly Regex startupRegex = new Regex(@"([-/]startup\s*=\s*(?<value>\w+))", RegexOptions.Compiled);

        /// <summary>
        /// ValidateArgument rejects a value when one of these patterns matches at its very first
        /// character.
        /// </summary>
        private readonly string[] invalidValues = new string[] { @"[-/]action", @"[-/]failure", @"[-/]startup" };

        public RecoverySection GetConfigArgs(string[] args)
        {
            // Joining with line breaks lets one switch span several args, while a failure value
            // ends with the argument that holds it.
            var argsString = string.Join("\n", args);
            var paramsElement = new ParamsElement();
            var section = new RecoverySection();
            section.Params = paramsElement;
            foreach (Match actionMatch in this.actionRegex.Matches(argsString))
            {
                // The regex has three groups plus group 0, so Groups.Count is 4 and this body runs
                // once per match with i = 0.
                for (int i = 0; i < actionMatch.Groups.Count; i += 4)
                {
                    try
                    {
                        var type = actionMatch.Groups[i + 2].Value;
                        var delay = actionMatch.Groups[i + 3].Value;
                        // CreateRecoveryElement returns null when the digits don't fit an int; an
                        // exception here skips only this one action.
                        section.Actions.Add(CreateRecoveryElement(type, delay));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            foreach (Match failureMatch in this.failureRegex.Matches(argsString))
            {
                // As with actions, Groups.Count is 4, so this runs once per match.
                for (int i = 0; i < failureMatch.Groups.Count; i += 4)
                {
                    var type = failureMatch.Groups[i + 2].Value;
                    var value = failureMatch.Groups[i + 3].Value;

                    // Values run to the end of the argument that holds them, so a command or
                    // reboot message may contain spaces and punctuation. A value the section's
                    // validators refuse is logged and left out, so the service is still installed.
                    try
                    {
                        // Names are compared case-sensitively, and an unknown name such as
                        // -failureFoo is skipped without a log entry.
                        if (type.Equals("RunCommand"))
                        {
                            paramsElement.FailureRunCommand = value;
                        }
                        else if (type.Equals("RebootMessage"))
                        {
                            paramsElement.FailureRebootMessage = value;
                        }
                        else if (type.Equals("CountResetSeconds"))
                        {
                            int countResetSeconds = 0;
                            // A non-numeric value such as "abc" leaves FailureCountResetSeconds
                            // unset and is not logged.
                            if (int.TryParse(value, out countResetSeconds))
                            {
                                paramsElement.FailureCountResetSeconds = countResetSeconds;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error("Switch -failure" + type + " ignored: " + e.Message);
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Returns false after logging the first problem found; out values assigned before that
        /// point keep what they were given, and the rest keep their defaults.
        /// </summary>
        public bool GetServiceArguments(
            string[] args,
            out string exeName,
            out string serviceName,
            out string displayName,
            out string description,
            out string dependencies,
            out string user,
            out string password,
            out ServiceStartType serviceStartType)
        {
            exeName = string.Empty;
            serviceName = string.Empty;
            displayName = string.Empty;
            description = string.Empty;
            dependencies = string.Empty;
            // User is null, unlike the other strings, when fewer than seven positional arguments
            // are present.
            user = null;
            password = string.Empty;

            // The bool result is not used here, so an unknown -startup value is only logged and
            // serviceStartType stays Automatic.
            this.GetStartupArgument(args, out serviceStartType);

            // format of arguments:
            // arg[0] ... Command
            // arg[1] ... ExeName (without path)
            // arg[2] ... ServiceName
            // arg[3] ... ServiceDisplayName
            // arg[4] ... ServiceDescription
            // arg[5] ... ServiceDependencies
            // arg[6] ... ServiceUser
            // arg[7] ... ServicePassword
            var typedArgs = new List<string>();
            // For install svc.exe Svc "Svc Display" desc -startup=manual -action type=Restart
            // delayMilliseconds=1000 the list becomes install, svc.exe, Svc, Svc Display, desc.
            this.GetUntypedArgumentList(args, ref typedArgs);

            // Index 0 (the command, not checked here) and indexes 1 to 4 are required; indexes 5
            // to 7 are optional.
            if (typedArgs.Count < 5)
            {
                Logger.Instance.Error(Resource.ArgumentsCountIsWrong);
                return false;
            }

            // Check input
            var exeNameIsWrong = false;
            if (!File.Exists(typedArgs[1]))
            {
                // A name not found relative to the working directory is tried in the running
                // assembly's folder, so svc.exe becomes that folder followed by \svc.exe.
                var newExeName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + typedArgs[1];
                if (File.Exists(newExeName))
                {
                    exeName = newExeName;
                }
                else
                {
                    exeNameIsWrong = true;
                }
            }
            else
            {
                exeName = typedArgs[1];
            }

            if (exeNameIsWrong)
            {
                Logger.Instance.Error(string.Format(Resource.FileIsNotExistFormatString, typedArgs[1]));
                return false;
            }

            if (!ValidateArgument(typedArgs[2]))
            {
                Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "ServiceName"));
                return false;
            }

            serviceName = typedArgs[2];

            if (!ValidateArgument(typedArgs[3]))
            {
                Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "ServiceDisplayName"));
                return false;
            }

            displayName = typedArgs[3];

            if (!ValidateArgument(typedArgs[4]))
            {
                Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "ServiceDescription"));
                return false;
            }

            description = typedArgs[4];

            if (typedArgs.Count > 5)
            {
                if (!ValidateArgument(typedArgs[5]))
                {
                    Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "Dependencies"));
                    return false;
                }

                dependencies = typedArgs[5];
            }

            if (typedArgs.Count > 6)
            {
                if (!ValidateArgument(typedArgs[6]))
                {
                    Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "User"));
                    return false;
                }

                user = typedArgs[6];
            }

            if (typedArgs.Count > 7)
            {
                if (!ValidateArgument(typedArgs[7]))
                {
                    Logger.Instance.Error(string.Format(Resource.ArgumentIsIncorrectFormatString, "Password"));
                    return false;
                }

                password = typedArgs[7];
            }

            return true;
        }

        /// <summary>
        /// Appends to the caller's list in argument order and never clears it.
        /// </summary>
        private void GetUntypedArgumentList(string[] args, ref List<string> untypedArgs)
        {
            // Stays true across the skipped type= and delayMilliseconds= arguments because the
            // continue comes before this flag is reassigned.
            var actionPart = false;
            foreach (var arg in args)
            {
                if (actionPart && Regex.IsMatch(arg, @"^\s*(type|delayMilliseconds)\s*="))
                {
                    continue;
                }

                actionPart = Regex.IsMatch(arg, @"^[-/]action");

                // Every switch, including -startup= and -failure arguments, starts with - or / and
                // is left out.
                if (!arg.StartsWith("-") && !arg.StartsWith("/"))
                {
                    untypedArgs.Add(arg);
                }
            }
        }

        /// <summary>
        /// Returns false only when a pattern matches at index 0, as in "-startup" or "/failureX";
        /// "my-action" passes because its match starts at index 2.
        /// </summary>
        private bool ValidateArgument(string arg)
        {
            foreach (var invalidValue in invalidValues)
            {
                if (Regex.IsMatch(arg, invalidValue))
                {
                    var match = Regex.Match(arg, invalidValue);
                    if (match.Index == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only the first -startup switch counts, and values are case-sensitive, so "Manual" is
        /// logged and gives false while serviceStartType stays Automatic; with no switch the result
        /// is true and Automatic.
        /// </summary>
        public bool GetStartupArgument(string[] args, out ServiceStartType serviceStartType)
        {
            serviceStartType = ServiceStartType.Automatic;
            // Joining with spaces lets "-startup", "=", "manual" given as three arguments still
            // match.
            var argsString = string.Join(" ", args);
            if (this.startupRegex.IsMatch(argsString))
            {
                var match = this.startupRegex.Match(argsString);
                switch (match.Groups["value"].Value)
                {
                    case "automatic":
                        serviceStartType = ServiceStartType.Automatic;
                        break;

                    case "manual":
                        serviceStartType = ServiceStartType.Manual;
                        break;

                    case "disabled":
                        serviceStartType = ServiceStartType.Disabled;
                        break;

                    default:
                        Logger.Instance.Error(Resource.ServiceStartupArgumentIsWrong);
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when the digits don't fit an int, e.g. 99999999999; the type string goes to
        /// RecoveryElement unchanged.
        /// </summary>
        private static RecoveryElement CreateRecoveryElement(string type, string delay)
        {
            int delayInt;
            if (int.TryParse(delay, out delayInt))
            {
                return new RecoveryElement(type) { DelayMilliseconds = delayInt };
            }

            return null;
        }
    }
}
