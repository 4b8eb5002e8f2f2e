/*
 * Persists repository elements as rows of an SQL Server table where every change adds a row and
 * earlier rows remain as history. The row currently in force for an element carries a negated
 * version number, while superseded and deleted rows carry positive ones, and a single-row
 * ElementsVersion table holds the latest committed version counter as bytes. Open connects,
 * prepares the fixed commands and installs the schema when needed. Reads build and cache one
 * SELECT per set type, and writes run in a serializable transaction that stamps changed elements
 * with latest+1 and then advances the counter. Lock and Unlock stretch one transaction and one
 * version number over several stores.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ObjectRepository;
using ObjectRepository.Types;
using ObjectRepository.Elements;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Storage.MSSQL
{
	/// <summary>
	/// Allows storing element data in an database
	/// </summary>
	public class SqlElementStorage : IElementStorage, IElementProvider, IDisposable
	{
		/// <summary>
		/// GetElementData rejects a set key whose style has any bit inside this mask, so only
		/// styles made of bits outside it reach CreateSelectCommand.
		/// </summary>
		private const SetStyle supportedStyleMask = (SetStyle)0x7FFFFF84;
		/// <summary>
		/// Same test for set options: any option bit inside this mask is refused when a select
		/// command is first built for a set type.
		/// </summary>
		private const SetOption supportedOptionMask = (SetOption)0x7FFFFFFE;
		/// <summary>
		/// Handed to every ElementSet and ElementResult created here; the provider methods
		/// themselves lock on this instance instead.
		/// </summary>
		private object syncRoot = new object();

		/// <summary>
		/// When true, reads and writes reload the latest version on each call and StoreElementData
		/// checks for conflicting changes before writing; when false the version is read once and
		/// kept until an error, reconnect, Close or GetOwnerTypes clears it.
		/// </summary>
		private bool concurrencyMode = false;

		private SqlConnection connection = null;

		/// <summary>
		/// Open write transaction, or null when none; reads outside a lock run without one.
		/// </summary>
		private SqlTransaction transaction = null;
		/// <summary>
		/// Set by Lock; while true, CommitWrite leaves the transaction open and BeginRead keeps it,
		/// so reads see the uncommitted writes.
		/// </summary>
		private bool transactionLock = false;
		/// <summary>
		/// Set once any row is written, so CommitWrite only advances the stored counter when
		/// something was actually written.
		/// </summary>
		private bool transactionRequestNewVersion = false;

		/// <summary>
		/// Cached copy of the counter in ElementsVersion; Invalid means it must be read again.
		/// </summary>
		private ElementVersion latestVersion = ElementVersion.Invalid;
		/// <summary>
		/// Version stamped on rows written in the open transaction, set by BeginWrite to
		/// latestVersion + 1.
		/// </summary>
		private ElementVersion currentVersion = ElementVersion.Invalid;

		private SqlCommand insertCommand;
		private SqlCommand updateCommand;

		/// <summary>
		/// Holds the insert and update commands only as slots; rows are sent by executing those
		/// commands directly, not through DataAdapter.Update.
		/// </summary>
		SqlDataAdapter sqlAdapter = new SqlDataAdapter();
		/// <summary>
		/// Maps a key's set type to its prepared SELECT, so keys of one type share one command and
		/// differ only in parameter values. InitVars clears it because the commands are bound to
		/// the connection.
		/// </summary>
		Hashtable selectCommands = new Hashtable();

		//	Validate concurrency

		SqlCommand validateCommand;
		/// <summary>
		/// Finds any current row of one type under an owner; validateCommand above finds an
		/// element's own current row.
		/// </summary>
		SqlCommand validateNewCommand;

		//	History management

		SqlCommand cleanupCommand;
		/// <summary>
		/// Runs the ResetVersionCommand resource script with a version parameter; like
		/// cleanupCommand it has no timeout.
		/// </summary>
		SqlCommand resetCommand;

		//	Content versioning

		SqlCommand getLatestVersionCommand;
		/// <summary>
		/// setLatestVersionCommand writes the counter as the four bytes from BitConverter and
		/// GetLatestVersion reads them back with BitConverter, so both rely on the same machine
		/// byte order.
		/// </summary>
		SqlCommand setLatestVersionCommand;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public SqlElementStorage() : this(false) { }

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="concurrencyMode">true to enable optimistic concurrency, otherwise false</param>
		public SqlElementStorage(bool concurrencyMode)
		{
			this.concurrencyMode = concurrencyMode;
			// No connection exists yet; Open must be called before any member touches the
			// database.
			InitVars();
		}
		/// <summary>
		/// Resets all transaction and version state to idle values and drops cached select
		/// commands; called on construction, Open and Close.
		/// </summary>
		private void InitVars()
		{
			this.transaction = null;
			this.transactionLock = false;
			this.transactionRequestNewVersion = false;

			this.latestVersion = ElementVersion.Invalid;
			this.currentVersion = ElementVersion.Invalid;

			this.selectCommands.Clear();
		}
		/// <summary>
		/// Binds and prepares the fixed commands on the current connection, so it must run after
		/// the connection is created and again for every new connection.
		/// </summary>
		private void InitSqlCommands()
		{
			string sql = "INSERT INTO Elements(Id, Version, TypeCode, Deleted, OwnerId, ValueContent, ValueRef) VALUES (@Id, @Version, @TypeCode, @Deleted, @OwnerId, @ValueContent, @ValueRef)";

			this.insertCommand = new SqlCommand(sql, this.connection);
			this.insertCommand.Parameters.Add(new SqlParameter("@Id", SqlDbType.Binary, 16, Fields.OwnerId.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@Version", SqlDbType.Int, 4, Fields.Version.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@TypeCode", SqlDbType.Binary, 8, Fields.TypeCode.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@Deleted", SqlDbType.Int, 1, Fields.Deleted.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@OwnerId", SqlDbType.Binary, 16, Fields.OwnerId.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@ValueContent", SqlDbType.VarBinary, System.Int32.MaxValue, Fields.ValueContent.ToString()));
			this.insertCommand.Parameters.Add(new SqlParameter("@ValueRef", SqlDbType.Binary, 16, Fields.ValueRef.ToString()));
			this.insertCommand.Prepare();

			// An update writes a new row rather than changing one: it first turns the element's
			// current row into history by making its version positive, then inserts the new row.
			// Example: stored -40, written at 42, leaves rows 40 and -42.
			sql = "UPDATE Elements SET Version=-Version WHERE Id=@Id AND Version<0;" +
				"INSERT INTO Elements(Id, Version, TypeCode, Deleted, OwnerId, ValueContent, ValueRef) VALUES (@Id, @Version, @TypeCode, @Deleted, @OwnerId, @ValueContent, @ValueRef);";

			this.updateCommand = new SqlCommand(sql, this.connection);
			this.updateCommand.Parameters.Add(new SqlParameter("@Id", SqlDbType.Binary, 16, Fields.Id.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@Version", SqlDbType.Int, 4, Fields.Version.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@TypeCode", SqlDbType.Binary, 8, Fields.TypeCode.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@Deleted", SqlDbType.Int, 1, Fields.Deleted.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@OwnerId", SqlDbType.Binary, 16, Fields.OwnerId.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@ValueContent", SqlDbType.VarBinary, System.Int32.MaxValue, Fields.ValueContent.ToString()));
			this.updateCommand.Parameters.Add(new SqlParameter("@ValueRef", SqlDbType.Binary, 16, Fields.ValueRef.ToString()));
			this.updateCommand.Prepare();

			this.sqlAdapter.InsertCommand = this.insertCommand;
			// UpdateCommand stays null until StoreElementData assigns it, and StoreElementSetData
			// reads its Transaction, so that order must be kept.
			this.sqlAdapter.UpdateCommand = null;

			// Returns the negated version of an element's current row, or nothing if it has none.
			sql = "SELECT Version FROM Elements WHERE Id=@Id AND Version<0";

			this.validateCommand = new SqlCommand(sql, this.connection);
			this.validateCommand.Parameters.Add("@Id", SqlDbType.Binary, 16);
			this.validateCommand.Prepare();

			sql = "SELECT Version FROM Elements WHERE OwnerId=@OwnerId AND Version<0 AND TypeCode=@TypeCode";

			this.validateNewCommand = new SqlCommand(sql, this.connection);
			this.validateNewCommand.Parameters.Add("@OwnerId", SqlDbType.Binary, 16);
			this.validateNewCommand.Parameters.Add("@TypeCode", SqlDbType.Binary, 8);
			this.validateNewCommand.Prepare();

			// Deletes only history rows, those with positive versions below the given one; current
			// rows are negative and never match. Example: @Version 10 removes rows 1 to 9 but
			// keeps a row at -5.
			sql = "DELETE FROM [Elements] WHERE Id>0 AND Version<@Version AND Version>0";

			this.cleanupCommand = new SqlCommand(sql, this.connection);
			this.cleanupCommand.Parameters.Add("@Version", SqlDbType.Int);
			this.cleanupCommand.CommandTimeout = 0; //infinite

			sql = Resources.GetString("ResetVersionCommand");

			this.resetCommand = new SqlCommand(sql, this.connection);
			this.resetCommand.Parameters.Add("@Version", SqlDbType.Int);
			this.resetCommand.CommandTimeout = 0; //infinite

			// The counter lives in the row with Id 0 of ElementsVersion.
			sql = "SELECT ValueContent FROM ElementsVersion WHERE Id=0";

			this.getLatestVersionCommand = new SqlCommand(sql, this.connection);
			this.getLatestVersionCommand.Prepare();

			sql = "UPDATE ElementsVersion SET ValueContent=@ValueContent WHERE Id=0";

			this.setLatestVersionCommand = new SqlCommand(sql, this.connection);
			this.setLatestVersionCommand.Parameters.Add("@ValueContent", SqlDbType.VarBinary, System.Int32.MaxValue, "ValueContent");
			this.setLatestVersionCommand.Prepare();
		}
		/// <summary>
		/// Reads the counter in a serializable transaction; if the read throws SqlException or
		/// finds no value, runs the install and view scripts from resources. A present but empty
		/// counter therefore also triggers installation. Any failure rolls back and is rethrown as
		/// RepositoryException with only the message.
		/// </summary>
		private void InitVersioning()
		{
			SqlTransaction transaction = this.connection.BeginTransaction(System.Data.IsolationLevel.Serializable);
			try
			{
				ElementVersion version = ElementVersion.Invalid;
				try
				{
					version = GetLatestVersion(transaction);
				}
				catch(SqlException) { }
				// A missing table makes the query throw, leaving version Invalid and leading to
				// installation; Drop relies on this.
				if(version == ElementVersion.Invalid)
				{
					string sql = Resources.GetString("InstallSqlScript");

					new SqlCommand(sql, this.connection, transaction).ExecuteNonQuery();

					sql = Resources.GetString("CreateView_Elements");

					new SqlCommand(sql, this.connection, transaction).ExecuteNonQuery();
				}

				transaction.Commit();
			}
			catch(Exception e)
			{
				transaction.Rollback();
				throw new RepositoryException(e.Message);
			}
		}
		/// <summary>
		/// Unless locked, reads run outside any transaction and the cached version is refreshed in
		/// concurrency mode or when unknown. Under a lock nothing changes, so the read joins the
		/// locked transaction.
		/// </summary>
		private void BeginRead()
		{
			if(!this.transactionLock)
			{
				this.EnsureConnectionOpen();

				this.transaction = null;

				if(this.concurrencyMode || this.latestVersion == ElementVersion.Invalid)
					this.latestVersion = this.GetLatestVersion(this.transaction);
			}
		}
		/// <summary>
		/// Opens a serializable transaction only if none is open and fixes currentVersion for it.
		/// Example: latest 41 gives 42. An existing transaction, as under Lock, is reused and
		/// currentVersion stays, so every store in a lock shares one version.
		/// </summary>
		private void BeginWrite()
		{
			if(this.transaction == null)
			{
				this.EnsureConnectionOpen();

				this.transaction = this.connection.BeginTransaction(System.Data.IsolationLevel.Serializable);

				if(this.concurrencyMode || this.latestVersion == ElementVersion.Invalid)
					this.latestVersion = this.GetLatestVersion(this.transaction);

				this.currentVersion = (ElementVersion)((int)this.latestVersion + 1);
			}
		}
		/// <summary>
		/// Throws if no transaction is open. Under a lock it does nothing, leaving the commit to
		/// Unlock. Otherwise, if any row was written, it stores currentVersion as the new counter
		/// inside the same transaction before committing, so rows and counter become visible
		/// together.
		/// </summary>
		private void CommitWrite()
		{
			if(this.transaction == null)
				throw new RepositoryException("transaction not open!");

			if(!this.transactionLock)
			{
				if(this.transactionRequestNewVersion)
				{
					this.setLatestVersionCommand.Transaction = this.transaction;
					this.setLatestVersionCommand.Parameters["@ValueContent"].Value = BitConverter.GetBytes((int)this.currentVersion);
					this.setLatestVersionCommand.ExecuteNonQuery();

					this.transactionRequestNewVersion = false;
					this.latestVersion = this.currentVersion;
				}

				this.transaction.Commit();
				this.transaction = null;
			}
		}
		/// <summary>
		/// Error path shared by reads and writes: clears the lock, rolls back any transaction and
		/// invalidates both cached versions so the next call reloads them. It always throws, a
		/// DataErrorException as is or any other exception's message in a new one, so code after a
		/// catch that calls it runs only on success.
		/// </summary>
		private void DataError(Exception e)
		{
			this.transactionLock = false;
			this.transactionRequestNewVersion = false;

			if(this.transaction != null)
			{
				this.transaction.Rollback();
				this.transaction = null;
			}

			this.latestVersion = ElementVersion.Invalid;

			this.currentVersion = ElementVersion.Invalid;

			if(e is DataErrorException)
				throw e;

			throw new DataErrorException(e.Message);
		}
		/// <summary>
		/// Returns Invalid when the row is missing or its value is null, otherwise the int in the
		/// first four bytes. Runs in the given transaction, or none when null.
		/// </summary>
		private ElementVersion GetLatestVersion(SqlTransaction transaction)
		{
			this.getLatestVersionCommand.Transaction = transaction;
			object value = this.getLatestVersionCommand.ExecuteScalar();
			if(value != DBNull.Value && value != null)
				return (ElementVersion)BitConverter.ToInt32((byte[])value, 0);
			return ElementVersion.Invalid;
		}
		/// <summary>
		/// Reopens only a Closed connection and needs Open to have set connection, which is null
		/// after Close. Reopening drops any transaction and lock, so the flags and cached versions
		/// are reset to match. The SET statement goes through Execute, which calls back here but
		/// finds the connection open, so there is no loop.
		/// </summary>
		private void EnsureConnectionOpen()
		{
			if(this.connection.State == ConnectionState.Closed)
			{
				this.connection.Open();

				this.transactionLock = false;
				this.transactionRequestNewVersion = false;

				this.latestVersion = ElementVersion.Invalid;

				this.currentVersion = ElementVersion.Invalid;

				Execute("SET TRANSACTION ISOLATION LEVEL SERIALIZABLE");
			}
		}
		private void Execute(string sql) { Execute(sql, null); }
		/// <summary>
		/// Opens the connection first if closed; any failure, including one from opening, becomes a
		/// RepositoryException carrying only the message.
		/// </summary>
		private void Execute(string sql, SqlTransaction transaction)
		{
			try
			{
				this.EnsureConnectionOpen();

				new SqlCommand(sql, this.connection, transaction).ExecuteNonQuery();
			}
			catch(Exception e)
			{
				throw new RepositoryException(e.Message);
			}
		}
		/// <summary>
		/// Builds a SELECT over every Fields column. With a null key it selects all rows,
		/// unfiltered and unprepared, so callers may append a WHERE clause. Otherwise each style
		/// adds one condition and its parameter, whose value SelectElementData fills in later.
		/// </summary>
		private SqlCommand CreateSelectCommand(ISetKey setKey)
		{
			SqlCommand command = new SqlCommand();

			command.Connection = connection;
			command.Transaction = transaction;

			//Prepare select statement

			string fieldNames = "";

			// Enum.GetNames orders names by value, so column positions match the (int)Fields
			// ordinals used by the reader only while the enum values run 0, 1, 2 without gaps.
			foreach(string name in Enum.GetNames(typeof(Fields)))
			{
				if(fieldNames == "")
					fieldNames = name;
				else
					fieldNames = fieldNames + ", " + name;
			}

			if(setKey == null)
			{
				command.CommandText = "SELECT " + fieldNames + " FROM Elements";
				return command;
			}

			ArrayList conditions = new ArrayList();

			//owner conditions
			if(setKey.HasStyle(SetStyle.OwnerSet))
			{
				conditions.Add("OwnerId=@OwnerId");
				command.Parameters.Add("@OwnerId", SqlDbType.Binary, 16);
			}
			//type conditions
			if(setKey.HasStyle(SetStyle.TypeSet))
			{
				conditions.Add("TypeCode=@TypeCode");
				command.Parameters.Add("@TypeCode", SqlDbType.Binary, 8);
			}
			//reference conditions
			if(setKey.HasStyle(SetStyle.RefSet))
			{
				conditions.Add("ValueRef=@ValueRef");
				command.Parameters.Add("@ValueRef", SqlDbType.Binary, 16);
			}

			// ABS is needed because current rows store negative versions; this keeps rows at or
			// below the requested version.
			if(setKey.HasStyle(SetStyle.HistoricalVersionSet))
			{
				//historical conditions
				conditions.Add("ABS(Version)<=@Version");
				command.Parameters.Add("@Version", SqlDbType.Int);
			}
			// A latest-version set reads current rows directly. Deleted elements have no current
			// row, so including them needs the Deleted=1 test.
			if(setKey.HasStyle(SetStyle.LatestVersionSet) && !setKey.HasStyle(SetStyle.HistorySet))
			{
				//clear deleted conditions
				if(!setKey.HasOption(SetOption.IncludeDeleted))
					conditions.Add("Version<0");
				else
					conditions.Add("(Version<0 OR Deleted=1)");
			}

			StringBuilder conditionCommand = new StringBuilder();

			for(int index = 0; index < conditions.Count; index++)
			{
				if(index > 0)
					conditionCommand.Append(" AND ");
				conditionCommand.Append(conditions[index]);
			}

			StringBuilder selectCommand = new StringBuilder();

			selectCommand.Append("SELECT ");
			selectCommand.Append(fieldNames);

			// The latest-version form filters rows directly. Other sets keep, for each Id, the row
			// whose absolute version is the largest among rows matching the conditions. Example:
			// rows 3, 5 and -8 with @Version 6 match 3 and 5, so the row at 5 is returned. The
			// outer Deleted test then drops elements whose chosen row is a deletion.
			if(setKey.HasStyle(SetStyle.LatestVersionSet))
			{
				selectCommand.Append(" FROM Elements");
				selectCommand.Append(" WHERE ");
				selectCommand.Append(conditionCommand);
			}
			else
			{
				selectCommand.Append(" FROM Elements e WHERE ");
				selectCommand.Append("EXISTS (SELECT Null FROM Elements WHERE ");
				selectCommand.Append(conditionCommand.ToString());
				selectCommand.Append(" GROUP BY Id HAVING e.Id=Id AND ABS(e.Version)=MAX(ABS(Version)))");
				if(!setKey.HasOption(SetOption.IncludeDeleted))
					selectCommand.Append(" AND e.Deleted=0");
			}

			command.CommandText = selectCommand.ToString();

			command.Prepare();

			return command;
		}
		/// <summary>
		/// Fills the parameters the key's styles need, runs the query and imports each row into a
		/// new ElementSet stamped with the cached latest version at the moment the set is made.
		/// Current rows come back negated and are turned positive, so callers always see positive
		/// versions. Rows are imported with state Undefined; on failure the reader is closed and
		/// DataError throws.
		/// </summary>
		private ElementSet SelectElementData(SqlCommand command, ISetKey setKey)
		{
			if(setKey != null)
			{
				if(setKey.HasStyle(SetStyle.OwnerSet))
					command.Parameters["@OwnerId"].Value = setKey._Owner.Guid;
				if(setKey.HasStyle(SetStyle.TypeSet))
					command.Parameters["@TypeCode"].Value = setKey._TypeCode.Bytes;
				if(setKey.HasStyle(SetStyle.RefSet))
					command.Parameters["@ValueRef"].Value = setKey._Ref.Guid;
				if(setKey.HasStyle(SetStyle.HistoricalVersionSet))
					command.Parameters["@Version"].Value = (setKey._Version == ElementVersion.Latest) ? ElementVersion.Latest : setKey._Version;
			}

			ElementSet eset = new ElementSet(setKey, false, this.latestVersion, this.latestVersion, this.syncRoot);

			SqlDataReader reader = null;

			try
			{
				this.BeginRead();

				// Set after BeginRead, which may have cleared the transaction or kept the locked
				// one; the transaction stored when the command was cached may be stale.
				command.Transaction = transaction;

				reader = command.ExecuteReader();

				byte[] data;

				while(reader.Read())
				{
					data = new byte[16];
					reader.GetBytes((int)Fields.Id, 0, data, 0, data.Length);

					ElementId id = new ElementId(data);

					data = new byte[8];
					reader.GetBytes((int)Fields.TypeCode, 0, data, 0, data.Length);

					TypeCode typeCode = new TypeCode(data);

					ElementVersion version = (ElementVersion)reader.GetInt32((int)Fields.Version);

					bool deleted = reader.GetByte((int)Fields.Deleted) != 0;

					data = new byte[16];
					reader.GetBytes((int)Fields.OwnerId, 0, data, 0, data.Length);

					ObjectId owner = new ObjectId(data, TypeCode.Null);

					if(version < 0)
						version = (ElementVersion) (- (int) version);

					byte[] refdata = null;
					Object xvalue = reader.GetValue((int)Fields.ValueContent);
					Object xref = reader.GetValue((int)Fields.ValueRef);
					// A null ValueContent gives null content.
					refdata = xvalue != DBNull.Value ? (byte[])xvalue : null;
					// A null ValueRef gives ObjectId.Null. Otherwise the ref bytes form the
					// reference id and the content is passed on as is.
					ObjectId refValue = xref != DBNull.Value ? new ObjectId((byte[])xref, TypeCode.Null) : ObjectId.Null;

					eset.Import(id, owner, typeCode, version, deleted, refValue, refdata, ElementState.Undefined);
				}

				reader.Close();
			}
			catch(Exception e)
			{
				if(reader != null)
					reader.Close();
				this.DataError(e);
			}

			return eset;
		}

		#region IElementProvider Members

		/// <summary>
		/// Does nothing; Dispose still calls it.
		/// </summary>
		void IElementProvider.Invalidate()
		{
		}

		/// <summary>
		/// Reports the cached latest version as it stood before the query and never prefetches. The
		/// first key of each set type is checked against both masks and its command is built and
		/// cached; later keys of that type skip the checks and reuse it.
		/// </summary>
		IElementData IElementProvider.GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
		{
			lock(this)
			{
				transactionVersion = latestVersion;
				prefetched = false;

				//Retrieve select command

				SqlCommand selectCommand = selectCommands[setKey.GetSetType()] as SqlCommand;

				if(selectCommand == null)
				{
					if((setKey.Style & supportedStyleMask) != 0)
						throw new RepositoryException("requested set style not supported by this element storage!");
					if((setKey.Option & supportedOptionMask) != 0)
						throw new RepositoryException("requested set option not supported by this element storage!");
					selectCommand = CreateSelectCommand(setKey);
					selectCommands.Add(setKey.GetSetType(), selectCommand);
				}

				ElementSet esetResult = SelectElementData(selectCommand, setKey);

				return esetResult;
			}
		}

		/// <summary>
		/// Runs each key in turn under one lock and stamps the result with the latest version after
		/// all queries; an empty array gives an empty result.
		/// </summary>
		ElementResult IElementProvider.GetElementData(params ISetKey[] setKeys)
		{
			lock(this)
			{
				ElementVersion tversion;
				bool prefetched;

				IElementData[] elementData = new IElementData[setKeys.Length];

				for(int index = 0; index < setKeys.Length; index++)
					elementData[index] = ((IElementProvider)this).GetElementData(setKeys[index], out tversion, out prefetched);

				return new ElementResult(elementData, this.latestVersion, syncRoot);
			}
		}

		/// <summary>
		/// Acts only in concurrency mode. Checks outside a transaction unless locked, and throws
		/// ConcurrencyException listing every conflicting element.
		/// </summary>
		void IElementProvider.ValidateElementData(IElementData elementData)
		{
			if(concurrencyMode)
			{
				lock(this)
				{
					ElementSet concurrentData = new ElementSet(null, true, this.syncRoot);

					try
					{
						this.BeginRead();

						if(concurrencyMode)
							ValidateConcurrency(elementData.Data, concurrentData);
					}
					catch(Exception e)
					{
						this.DataError(e);
					}

					if(concurrentData.Count > 0)
						throw new ConcurrencyException(concurrentData);
				}
			}
		}
		/// <summary>
		/// Accepts an Element array or any IList, recursing into list items so nested lists are
		/// checked; anything else is ignored.
		/// </summary>
		private void ValidateConcurrency(object data, ElementSet concurrentData)
		{
			if(data is Element[])
			{
				this.validateCommand.Transaction = this.transaction;
				this.validateNewCommand.Transaction = this.transaction;

				Hashtable processed = new Hashtable();

				//iterate added elements and prepare 'processed' list
				foreach(Element element in (data as Element[]))
				{
					Element ele = element;
					if(ele.State == ElementState.Added && ele.Id == (ElementId)ele.OwnerId)
						processed[ele.OwnerId] = null;
				}

				//iterate elements check for element modification conflicts
				foreach(Element element in (data as Element[]))
				{
					Element ele = element;
					// Checking stops at the first null entry, so later elements are not checked.
					if(ele == null)
						break;
					if(ele.State == ElementState.Modified)
					{
						//check for concurrency. A modified element should have a version that's equal to the stored version
						this.validateCommand.Parameters["@Id"].Value = ele.Id.Guid;
						// The database stores the current version negated, hence the negation
						// below. Example: stored -7 reads as 7; an element still at 7 passes, one
						// at 6 is a conflict because another write has moved it on.
						object result = this.validateCommand.ExecuteScalar();

						if(result != DBNull.Value)
						{
							ElementVersion currentVersion = (ElementVersion)(-Convert.ToInt32(result));
							if(currentVersion == ele.Version)
							{
								continue;
							}
						}

						//A concurrency conflict is detected
						concurrentData.Import(ele);
					}
					else if(ele.State == ElementState.Added)
					{
						//check for unique conflict
						//  a element can only be added if the owner doesn't already contain
						//  an element of the specified type

						//the preceeding condition begins with a still to be committed
						//Element that defines the owner. It's hence no true conflict as
						//the parent is also added parallel to it.
						//Parent owner ids as determined above should be ignored.
						if(processed.Contains(ele.OwnerId))
						{
							continue;
						}

						//unique conflict checks only apply to non-list elements.
						DataMemberAttribute mattr = TypeManager.GetMemberAttribute(ele.TypeCode);

						if(mattr.ListMember)
						{
							continue;
						}

						this.validateNewCommand.Parameters["@OwnerId"].Value = ele.OwnerId.Guid;
						this.validateNewCommand.Parameters["@TypeCode"].Value = ele.TypeCode.Bytes;
						// ExecuteScalar returns null when no row matches; any current row of the
						// same type under this owner counts as a conflict.
						object result = this.validateNewCommand.ExecuteScalar();

						//no element (with the same type) was found that's added concurrently
						if(result == null)
						{
							continue;
						}

						concurrentData.Import(ele);
					}
				}
			}
			else if(data is IList)
			{
				foreach(object ele in (data as IList))
					ValidateConcurrency(ele, concurrentData);
			}
		}

		/// <summary>
		/// Writes all changes in one transaction stamped with currentVersion and returns that
		/// version. In concurrency mode the conflict check runs inside the same serializable
		/// transaction before any row is written. AcceptChanges follows CommitWrite, which under a
		/// lock leaves rows written but uncommitted. The version is returned even when no element
		/// changed, and then the counter is not advanced.
		/// </summary>
		ElementVersion IElementProvider.StoreElementData(IElementData elementData)
		{
			lock(this)
			{
				ElementVersion version = ElementVersion.Invalid;

				try
				{
					this.BeginWrite();

					//When in concurrency mode, check for concurrency conflicts
					if(concurrencyMode)
					{
						ElementSet concurrentData = new ElementSet(null, false, syncRoot);

						this.ValidateConcurrency(elementData.Data, concurrentData);

						//A concurrency conflict is detected
						if(concurrentData.Count > 0)
							throw new ConcurrencyException(concurrentData);
					}

					this.sqlAdapter.UpdateCommand = this.updateCommand;
					this.StoreElementSetData(elementData);
					version = this.currentVersion;

					this.CommitWrite();

					elementData.AcceptChanges();
				}
				catch(Exception e)
				{
					this.DataError(e);
				}

				return version;
			}
		}
		/// <summary>
		/// Every item of elementData must be an Element. Modified and migrated elements go through
		/// the update command, added ones through the insert command.
		/// </summary>
		private void StoreElementSetData(IElementData elementData)
		{
			this.sqlAdapter.InsertCommand.Transaction = this.transaction;
			this.sqlAdapter.UpdateCommand.Transaction = transaction;

			foreach(Element element in elementData)
			{
				Element ele = element;
				if(ele.State == ElementState.Modified || 
					ele.State == ElementState.ForMigration)
				{
					ele.SetVersion(this.currentVersion);

					this.transactionRequestNewVersion = true;

					this.sqlAdapter.UpdateCommand.Parameters["@Id"].Value = ele.Id.Guid;
					// A deletion is stored with a positive version, so afterwards the element has
					// no current row and only appears in sets that include deleted rows.
					this.sqlAdapter.UpdateCommand.Parameters["@Version"].Value = ele.IsDeleted ? (int)ele.Version : (- (int)ele.Version);
					this.sqlAdapter.UpdateCommand.Parameters["@TypeCode"].Value = ele.TypeCode.Bytes;
					this.sqlAdapter.UpdateCommand.Parameters["@Deleted"].Value = ele.IsDeleted ? 1 : 0;
					this.sqlAdapter.UpdateCommand.Parameters["@OwnerId"].Value = ele.OwnerId.Guid;
					this.sqlAdapter.UpdateCommand.Parameters["@ValueRef"].Value = ele.RefId.Guid;
					if(ele.Content != null)
						this.sqlAdapter.UpdateCommand.Parameters["@ValueContent"].Value = ele.Content;
					else
						this.sqlAdapter.UpdateCommand.Parameters["@ValueContent"].Value = DBNull.Value;
					this.sqlAdapter.UpdateCommand.ExecuteNonQuery();
				}
				if(ele.State == ElementState.Added)
				{
					// An element added and deleted in the same batch is never written.
					if(ele.IsDeleted)
						continue;
					ele.SetVersion(this.currentVersion);

					this.transactionRequestNewVersion = true;

					this.sqlAdapter.InsertCommand.Parameters["@Id"].Value = ele.Id.Guid;
					this.sqlAdapter.InsertCommand.Parameters["@Version"].Value = -(int)ele.Version;
					this.sqlAdapter.InsertCommand.Parameters["@TypeCode"].Value = ele.TypeCode.Bytes;
					this.sqlAdapter.InsertCommand.Parameters["@Deleted"].Value = ele.IsDeleted ? 1 : 0;
					this.sqlAdapter.InsertCommand.Parameters["@OwnerId"].Value = ele.OwnerId.Guid;
					this.sqlAdapter.InsertCommand.Parameters["@ValueRef"].Value = ele.RefId.Guid;
					if(ele.Content != null)
						this.sqlAdapter.InsertCommand.Parameters["@ValueContent"].Value = ele.Content;
					else
						this.sqlAdapter.InsertCommand.Parameters["@ValueContent"].Value = DBNull.Value;
					this.sqlAdapter.InsertCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Identifies this provider by its connection string.
		/// </summary>
		string IElementProvider.Ident { get { return this.connection.ConnectionString; } }

		/// <summary>
		/// Reads the counter afresh outside any transaction without touching the cache; Invalid if
		/// the row holds no value.
		/// </summary>
		ElementVersion IElementProvider.LatestVersion { get { return GetLatestVersion(null); } }

		/// <summary>
		/// Opens or joins a write transaction and marks it locked, so later stores and reads share
		/// it and one version number until Unlock. A second Lock throws.
		/// </summary>
		void IElementProvider.Lock()
		{
			if(!this.transactionLock)
			{
				this.BeginWrite();
				this.transactionLock = true;
			}
			else
				throw new RepositoryException("lock already set!");
		}

		/// <summary>
		/// Clears the flag before CommitWrite, because CommitWrite skips committing while locked.
		/// Without a lock it does nothing.
		/// </summary>
		void IElementProvider.Unlock()
		{
			if(this.transactionLock)
			{
				this.transactionLock = false;
				this.CommitWrite();
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Open repository using predefined database connection string
		/// </summary>
		/// <param name="connectionString">string containing database connection settings</param>
		public void Open(string connectionString)
		{
			// Order matters: state is reset, the connection created and opened, the commands bound
			// to it, and only then can InitVersioning use getLatestVersionCommand to check or
			// install the schema.
			this.InitVars();
			this.connection = new SqlConnection(connectionString);
			this.EnsureConnectionOpen();
			this.InitSqlCommands();
			this.InitVersioning();
		}
		// The SQL storage is named by its connection string (see Ident), so a given storage Guid has no place to go.
		public void Open(string connectionString, Guid newStorageGuid) { this.Open(connectionString); }
		public void Open(byte[] initialData) { throw new NotSupportedException("an SQL element storage cannot be opened from in-memory data"); }
		/// <summary>
		/// Close connection to underlying storage medium
		/// </summary>
		public void Close()
		{
			// The fixed command fields keep referring to the closed connection until Open builds
			// new ones.
			if(this.connection != null)
				this.connection.Close();
			this.connection = null;
			this.InitVars();
		}
		/// <summary>
		/// Cleanup element versions that are older than the given element version
		/// The given element version should be lower than current element version.
		/// Cleaned element versions will no longer be retrievable.
		/// </summary>
		/// <param name="version">version number up to which element versions are cleaned up</param>
		public void CleanupHistory(ElementVersion version)
		{
			// Runs in the open transaction if locked, otherwise on its own; it neither takes the
			// instance lock nor reopens the connection.
			this.cleanupCommand.Transaction = this.transaction;
			this.cleanupCommand.Parameters["@Version"].Value = version;
			this.cleanupCommand.ExecuteNonQuery();
		}
		/// <summary>
		/// Reset element storage to a specific version in history.
		/// This actually fully removes any changes since that version.
		/// WARNING: This will destroy any change or data in a version that is higher 
		/// than the one specified. Use with caution!
		/// </summary>
		/// <param name="version">version to which to revert the element storage</param>
		public void RestoreVersion(ElementVersion version)
		{
			// The script comes from resources and receives only the version; it runs in the open
			// transaction if there is one.
			this.resetCommand.Transaction = this.transaction;
			this.resetCommand.Parameters["@Version"].Value = version;
			this.resetCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Drops all storage specific elements and recreates the storage
		/// </summary>
		public void Drop()
		{
			// Both tables are dropped outside any transaction, after which InitVersioning finds
			// the counter query failing and reinstalls the schema.
			this.Execute("DROP TABLE Elements;");
			this.Execute("DROP TABLE ElementsVersion;");
			this.InitVersioning();
		}
		#endregion

		/// <summary>
		/// Appends a WHERE to the unfiltered select, so it sees owner rows of every version,
		/// current and historical, keeping the first TypeCode read for each owner. Afterwards the
		/// cached latest version is cleared so the next read or write reloads it.
		/// </summary>
		Hashtable IElementStorage.GetOwnerTypes()
		{
			lock(this)
			{
				SqlCommand command = this.CreateSelectCommand(null);
				command.CommandText += " WHERE Id = OwnerId";
				IElementData data = this.SelectElementData(command, null);
				Hashtable types = new Hashtable();
				foreach(Element ele in data)
				{
					if(!types.Contains(ele.OwnerId))
						types.Add(ele.OwnerId, ele.TypeCode);
				}

				this.latestVersion = ElementVersion.Invalid;

				return types;
			}
		}

		#region Disposable

		bool disposed = false;
		protected bool Disposed
		{
			get { return disposed; }
			private set { disposed = value; }
		}

		/// <summary>
		/// Releases all resources used by this object
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases all resource used by this object.
		/// </summary>
		/// <param name="disposing">true if being called by Dispose, 
		/// false if called by Finalize</param>
		protected virtual void Dispose(bool disposing)
		{
			// Releases the prepared commands, adapter and connection on the disposing path.
			// Disposed is set in finally, so the object counts as disposed even if a release
			// throws, and a second call does nothing.
			try
			{
				if(!this.Disposed)
				{
					if(disposing)
					{
						((IElementProvider)this).Invalidate();
						// free other managed objects that implement
						// IDisposable only
						if(this.cleanupCommand != null)
						{
							this.cleanupCommand.Dispose();
							this.cleanupCommand = null;
						}
						if(this.connection != null)
						{
							this.connection.Close();
							this.connection = null;
						}
						if(this.getLatestVersionCommand != null)
						{
							this.getLatestVersionCommand.Dispose();
							this.getLatestVersionCommand = null;
						}
						if(this.insertCommand != null)
						{
							this.insertCommand.Dispose();
							this.insertCommand = null;
						}
						if(this.resetCommand != null)
						{
							this.resetCommand.Dispose();
							this.resetCommand = null;
						}
						if(this.setLatestVersionCommand != null)
						{
							this.setLatestVersionCommand.Dispose();
							this.setLatestVersionCommand = null;
						}
						if(this.sqlAdapter != null)
						{
							this.sqlAdapter.Dispose();
							this.sqlAdapter = null;
						}
						if(this.updateCommand != null)
						{
							this.updateCommand.Dispose();
							this.updateCommand = null;
						}
						if(this.validateCommand != null)
						{
							this.validateCommand.Dispose();
							this.validateCommand = null;
						}
						if(this.validateNewCommand != null)
						{
							this.validateNewCommand.Dispose();
							this.validateNewCommand = null;
						}

					}
				}
			}
			finally
			{
				this.Disposed = true;
			}
		}

		#endregion
	}
}
