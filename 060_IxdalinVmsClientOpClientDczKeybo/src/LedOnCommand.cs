using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    /// <summary>
    /// Switches the LED at the given position on.
    /// </summary>
    public class LedOnCommand : LedCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LedOnCommand" /> class, that 
        /// activates the LED at a specfified position.
        /// </summary>
        /// <param name="keyboard">The keyboard.</param>
        /// <param name="row">The row, expecting a value from 1 to 9, 0 is not allowed.</param>
        /// <param name="column">The column, expecting a value from 1 to 9, 0 is not allowed.</param>
        /// <exception cref="System.ArgumentNullException">keyboard</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// row
        /// or
        /// column
        /// </exception>
        public LedOnCommand(IDczKeyboard keyboard, int row, int column)
            : base(keyboard, row, column, LedState.ColorRed)
        {
        }
    }
}
