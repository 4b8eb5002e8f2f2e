/*
 * Matches one command word against the first space-separated token of a command string and, on a
 * match, parses exactly the configured number of integer arguments. A word that does not match
 * returns null so the caller can try other parsers. A matching word with bad arguments throws a
 * CclException instead. Arguments are read in decimal or hexadecimal according to Mode, unless a
 * 0m or 0x prefix selects the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Ixdalin.Vms.Shared.CclParser
{
    public class GenericCmdParser : ICmdParser
    {
        #region private members

        private ILog logger;
        private string cmdDefinition;
        private int paramCount;
        private ParseMode mode = ParseMode.Decimal;

        #endregion

        public GenericCmdParser(string cmd, int paramCount)
        {
            this.logger = LogManager.GetLogger(this.GetType());
            // Stored upper-case so that the comparison with the upper-cased first token is
            // case-insensitive; hex matches HEX.
            this.cmdDefinition = cmd.ToUpper();
            this.paramCount = paramCount;
        }

        public ICclCommand ParseCommand(string cmd2Parse)
        {
            // Splitting on single spaces keeps empty tokens: "pan  5" gives pan, empty, 5, so the
            // empty token counts as an argument and fails the count check or the parse.
            var tmp = new List<string>(cmd2Parse.Split(' '));
            if (tmp.Count == 0)
            {
                this.logger.Error("Not enough arguments");
                throw new NotEnoughArgumentsException();
            }

            cmd2Parse = tmp[0].ToUpper();
            if (cmd2Parse == this.cmdDefinition)
            {
                tmp.RemoveAt(0);
                var argList = this.ParseIntParameters(tmp);
                if (argList == null && this.paramCount > 0)
                {
                    return null;
                }

                return new CclCommand(this.cmdDefinition, argList);
            }

            return null;
        }

        public ParseMode Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }

        #region private functions

        private List<int> ParseIntParameters(List<string> stringArgs)
        {
            // The argument count must equal paramCount exactly, and a mismatch throws before any
            // value is parsed.
            if (stringArgs.Count < this.paramCount)
            {
                this.logger.Error("Not enough arguments");
                throw new NotEnoughArgumentsException();
            }
            else if (stringArgs.Count > this.paramCount)
            {
                this.logger.Error("Too many arguments");
                throw new TooManyArgumentsException();
            }
            
            var retVal = new List<int>();

            for (int i = 0; i < stringArgs.Count; i++)
            {
                int intPara;
                var arg = stringArgs[i];

                try
                {
                    // The prefixes are case-sensitive and override Mode: in hexadecimal mode 0m10
                    // gives 10, in decimal mode 0x1F gives 31, while 0X1F is not stripped.
                    if (arg.StartsWith("0m"))
                    {
                        arg = arg.Substring(2, arg.Length - 2);
                        intPara = int.Parse(arg, System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else if (arg.StartsWith("0x"))
                    {
                        arg = arg.Substring(2, arg.Length - 2);
                        // HexNumber allows no sign, and eight digits reach the sign bit: FFFFFFFF
                        // parses as -1, while nine digits overflow.
                        intPara = int.Parse(arg, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else if (this.mode == ParseMode.Hexadecimal)
                    {
                        // Without a prefix in hexadecimal mode, 10 parses as 16.
                        intPara = int.Parse(arg, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else
                    {
                        intPara = int.Parse(arg, System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                }
                catch (OverflowException oexcep)
                {
                    this.logger.Error(string.Format("Parameter {0} caused an overflow", arg), oexcep);
                    throw new ArgumentOutOfRangeException();
                }
                catch (Exception excep)
                {
                    this.logger.Error(string.Format("Parameter {0} has the wrong type", arg), excep);
                    throw new NonNumericArgumentException(this.mode);
                }

                retVal.Add(intPara);
            }

            return retVal;
        }

        #endregion

        public override string ToString()
        {
            return this.cmdDefinition;
        }
    }
}
