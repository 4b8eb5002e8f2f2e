namespace Ixdalin.Db
{
	/// <summary>
	/// Utiliy to build a parameterized update statement
	/// </summary>
	public class DbUpdater
	{
		public DbUpdater()
        {
        }
	}
}
