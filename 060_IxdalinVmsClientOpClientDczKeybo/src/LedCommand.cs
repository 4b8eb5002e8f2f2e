using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    /// <summary>
    /// Base for commands that set one keyboard LED to a state fixed when the command is built.
    /// </summary>
    public abstract class LedCommand : HostApplication.Api.Command
    {
        private readonly IDczKeyboard dczKeyboard;
        private readonly int row;
        private readonly int column;
        private readonly LedState ledState;

        /// <summary>
        /// Initializes a new instance of the <see cref="LedCommand" /> class, that 
        /// sets the LED at a specfified position to the given state.
        /// </summary>
        /// <param name="keyboard">The keyboard.</param>
        /// <param name="row">The row, expecting a value from 1 to 9, 0 is not allowed.</param>
        /// <param name="column">The column, expecting a value from 1 to 9, 0 is not allowed.</param>
        /// <param name="ledState">The state of the LED.</param>
        /// <exception cref="System.ArgumentNullException">keyboard</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// row
        /// or
        /// column
        /// </exception>
        protected LedCommand(IDczKeyboard keyboard, int row, int column, LedState ledState)
        {
            if (keyboard == null)
            {
                throw new ArgumentNullException(nameof(keyboard));
            }

            // The grid is 1-based, so a row or column of 0 is rejected here and never reaches the
            // keyboard.
            if (row < 1 || row > 9)
            {
                throw new ArgumentOutOfRangeException(nameof(row));
            }

            if (column < 1 || column > 9)
            {
                throw new ArgumentOutOfRangeException(nameof(column));
            }

            this.dczKeyboard = keyboard;
            this.row = row;
            this.column = column;
            this.ledState = ledState;
        }

        /// <summary>
        /// Execute this command.
        /// </summary>
        public override void Execute()
        {
            // The constructor rejects a null keyboard, so the null check never skips the call.
            this.dczKeyboard?.SetLed(this.row, this.column, ledState);
        }
    }
}
