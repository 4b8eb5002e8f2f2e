/*
 * Splits a console line into semicolon-separated commands and runs each through the registered
 * parsers, executing the action of the first parser that accepts it. The built-in DECIMAL and HEX
 * commands switch the engine's Mode, which is pushed to every registered parser. Later commands on
 * the same line are then parsed in the new base. Errors surface as CclException, and the remaining
 * commands on the line are skipped once one throws.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace Ixdalin.Vms.Shared.CclParser
{
    public class ParserEngine : IParserEngine
    {
        private ILog logger;
        /// <summary>
        /// Keyed by parser instance, so adding the same instance twice throws from Dictionary.Add.
        /// </summary>
        private Dictionary<ICmdParser, ICmdAction> parser2ActionList;
        private ParseMode mode = ParseMode.Decimal;

        public ParserEngine()
        {
            this.logger = LogManager.GetLogger(this.GetType());
            parser2ActionList = new Dictionary<ICmdParser, ICmdAction>();

            parser2ActionList.Add(new DecimalCmdParser(), new DecimalAction(this));
            parser2ActionList.Add(new HexadecimalCmdParser(), new HexadecimalAction(this));
        }

        public void Add(ICmdParser parser, ICmdAction action)
        {
            // A new parser takes the current mode so it agrees with the parsers already
            // registered.
            parser.Mode = this.mode;
            parser2ActionList.Add(parser, action);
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
                this.ChangeParseMode();
            }
        }

        /// <summary>
        /// Changes the parse mode.
        /// </summary>
        private void ChangeParseMode()
        {
            foreach (var parser in this.parser2ActionList.Keys)
            {
                parser.Mode = this.mode;
            }
        }
        
        /// <summary>
        /// Parses the specified argument.
        /// </summary>
        /// <param name="arg">The string.</param>
        public void Parse(string arg)
        {
            // Example: " hex; pan 1F ;" trims to "hex; pan 1F " and splits into "hex" and " pan 1F
            // ". The second segment keeps its trailing space, which ParseCommand sees as an extra
            // empty argument.
            arg = arg.TrimStart(' ');
            arg = arg.TrimEnd(' ');
            arg = arg.TrimEnd(';');
            var cmdList = arg.Split(';');

            foreach (var cmd in cmdList)
            {
                // Blank segments come from doubled semicolons, such as "a;;b" or "a; ;b".
                if (cmd == "" || cmd == " ")
                {
                    continue;
                }
                this.ParseString(cmd.TrimStart(' '));
            }
        }

        /// <summary>
        /// Parses a string.
        /// </summary>
        /// <param name="arg">The string.</param>
        private void ParseString(string arg)
        {
            foreach (var parserAction in this.parser2ActionList)
            {
                // A parser's own argument errors propagate from here without trying later parsers.
                var parsedCmd = parserAction.Key.ParseCommand(arg);
                if (parsedCmd != null)
                {
                    try
                    {
                        parserAction.Value.Execute(parsedCmd);
                        return;
                    }
                    catch (CclException)
                    {
                        throw;
                    }
                    catch (Exception excep)
                    {
                        this.logger.ErrorFormat("Failed to execute action for command {0} with following error: {1}", parsedCmd.Mnemonic, excep.Message);
                        throw new ArgumentOutOfRangeException();
                    }
                }
            }

            throw new CommandNotFoundException(arg);
        }

        // Actions

        private class DecimalAction : ICmdAction
        {
            private IParserEngine parser;

            public DecimalAction(IParserEngine parser)
            {
                this.parser = parser;
            }

            public void Execute(ICclCommand cmd)
            {
                // Setting Mode through the engine pushes decimal mode to every registered parser.
                this.parser.Mode = ParseMode.Decimal;
            }
        }

        private class HexadecimalAction : ICmdAction
        {
            private IParserEngine parser;

            public HexadecimalAction(IParserEngine parser)
            {
                this.parser = parser;
            }

            public void Execute(ICclCommand cmd)
            {
                this.parser.Mode = ParseMode.Hexadecimal;
            }
        }

    }
}
