/*
 * Wraps one ADO.NET connection, command and data adapter, all built from a single provider
 * factory, and runs text or stored-procedure commands through them. Results come back as a
 * DataSet, a DataTable, a row count, a reader or a single value. The constructor picks the factory
 * from the Providers value, or from the provider name of the configured "connectionstring" entry,
 * and binds the one command to the one connection. Callers add parameters with AddParameter and
 * then call an Execute method, which gives the shared command its new text and clears the
 * parameters afterwards, so parameters last for one execution only. The ConnectionState argument
 * decides whether the connection is closed when the call ends or stays open for later calls, and
 * Dispose closes and releases the connection and the command.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Configuration;
using log4net;
using System.Reflection;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.OracleClient;

using LanneRa.Exceptions;
namespace LanneRa.Database
{
	/// <summary>
	/// Database Provider 
	/// </summary>
	public enum Providers
	{
		/// <summary>
		/// ConfigDefined leaves the choice to the provider name stored with the "connectionstring"
		/// entry of the configuration's connection strings; the other four values name a client
		/// directly.
		/// </summary>
		SqlServer, OleDb, Oracle, ODBC, ConfigDefined
	}
	
	
	/// <summary>
	/// Connection State
	/// </summary>
	public enum ConnectionState
	{
		/// <summary>
		/// KeepOpen leaves the shared connection open after an Execute call so later calls can
		/// reuse it. CloseOnExit closes it when the call ends, or, for a reader, when the caller
		/// closes that reader.
		/// </summary>
		KeepOpen, CloseOnExit
	}
	/// <summary>
	/// Database Helper
	/// </summary>
	public class DatabaseHelper : IDisposable
	{
		/// <summary>
		/// One logger for the class, named after the declaring type found by reflection and shared
		/// by all instances.
		/// </summary>
		private static readonly ILog _logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The single command reused by every Execute method. Its text, type and parameters are
		/// overwritten on each call, so an instance holds only one pending command.
		/// </summary>
		private DbCommand objCommand;
		private DbConnection objConnection;
		/// <summary>
		/// Reused only by ExecuteDataTable; ExecuteDataSet builds its own adapter on each call.
		/// </summary>
		private DbDataAdapter objAdapter;
		/// <summary>
		/// Chosen in the constructor and used afterwards to create provider-specific parameters and
		/// adapters.
		/// </summary>
		private DbProviderFactory objFactory;
		/// <summary>
		/// Kept so CheckDataBaseConnection can rebuild a factory for the same provider.
		/// </summary>
		private Providers selectedProvider;
		/// <summary>
		/// Kept so CheckDataBaseConnection can open a separate test connection with the same text.
		/// </summary>
		private string strConnectionString;

		/// <summary>
		/// Gets the command.
		/// </summary>
		/// <value>The command.</value>
		public DbCommand Command
		{
			get { return objCommand; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:DatabaseHelper"/> class.
		/// depending on the provided data provider 
		/// </summary>
		/// <param name="connectionstring">The connectionstring.</param>
		/// <param name="provider">The provider.</param>
		public DatabaseHelper(string connectionstring, Providers provider)
		{
			objFactory = null;
			strConnectionString = connectionstring;
			selectedProvider = provider;

			// Maps the Providers value to a factory singleton. A value outside the five cases
			// throws before any connection, command or adapter is created.
			switch (provider)
			{
				case Providers.SqlServer:
					objFactory		= System.Data.SqlClient.SqlClientFactory.Instance;
					break;
                case Providers.OleDb :
					objFactory		= System.Data.OleDb.OleDbFactory.Instance;
					break;
				case Providers.Oracle :
					objFactory		= System.Data.OracleClient.OracleClientFactory.Instance;
					break;
				case Providers.ODBC :
					objFactory		= System.Data.Odbc.OdbcFactory.Instance;
					break;
					
					
				case Providers.ConfigDefined :
					// Only the provider name is read from configuration; the connection string
					// text still comes from the constructor argument. A name other than the four
					// listed throws BaseDataException.
					switch (ConfigurationManager.ConnectionStrings["connectionstring"].ProviderName)
					{
                        case "System.Data.SqlClient":
							objFactory		= System.Data.SqlClient.SqlClientFactory.Instance;
							break;
                        case "System.Data.OleDb":
							objFactory		= System.Data.OleDb.OleDbFactory.Instance;
							break;
						case "System.Data.OracleClient":
							objFactory		= System.Data.OracleClient.OracleClientFactory.Instance;
							break;
						case "System.Data.Odbc":
							objFactory		= System.Data.Odbc.OdbcFactory.Instance;
							break;
						default :
							throw new BaseDataException(GetType(),"Invalid Data Provider");
					}
					break;
				
				default :
					throw new BaseDataException(GetType(),"Invalid Data Provider");
			}
			// Connection, command and adapter come from the same factory, so their provider types
			// match. The connection is created here but not opened.
			objConnection	= objFactory.CreateConnection();
			objCommand		= objFactory.CreateCommand();
			objAdapter		= objFactory.CreateDataAdapter();
			objConnection.ConnectionString = strConnectionString;
			// The command is bound to the connection once here, so no Execute method has to set
			// the command's connection again.
			objCommand.Connection = objConnection;
		}

		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns></returns>
		public int AddParameter(DbParameter parameter)
		{
			// Appends a ready-made parameter to the shared command and returns its index in the
			// collection. It stays there only until the next Execute call clears the collection.
			return objCommand.Parameters.Add(parameter);
		}
		

		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public int AddParameter(string name, object value)
		{
			_logManager.Info("Add DB Parameter");
			_logManager.Info("Name - " + name);
			_logManager.Info("Value - " + value);
		
			// The parameter is created from the factory so it matches the provider, for example an
			// OleDbParameter under OleDb.
			DbParameter param = objFactory.CreateParameter();
			param.ParameterName = name;

			// Branches on the short name of the runtime type. Both null and DBNull.Value map to
			// "DBNull" and send a database null with no DbType set. The value 42 gives "Int32",
			// while 42L gives "Int64" and falls to the default case, which throws, as do decimal
			// and any other unlisted type.
			switch (value == null ? "DBNull" : value.GetType().Name)
			{
				case "DBNull":
					param.Value = DBNull.Value;
					break;

				case "String":
					param.DbType = DbType.String;
					param.Value = (string) value;
					break;
				
				case "DateTime":
					// Under OleDb the date is typed through the provider-specific OleDbType.Date
					// instead of the general DbType.DateTime mapping.
					if (param is OleDbParameter)
						(param as OleDbParameter).OleDbType = OleDbType.Date;
					else
						param.DbType = DbType.DateTime;
					param.Value = (DateTime) value;
					break;

				case "Int32":
					param.DbType = DbType.Int32;
					param.Value = (int) value;
					break;

				case "Double":
					param.DbType = DbType.Double;
					param.Value = (double) value;
					break;

				case "Boolean":
					param.DbType = DbType.Boolean;
					param.Value = (bool) value;
					break;

				case "Byte[]":
					param.DbType = DbType.Binary;
					param.Value = (byte[]) value;
					break;

				default:
					throw new BaseDataException(GetType(), 0, "Invalid Parameter Type");
			}

			_logManager.Info("Exit Add DB Parameter");
			_logManager.Info("Type - " + param.DbType);
			_logManager.Info("Value - " + param.Value);
			
			// The parameter is added only after its type and value are set, so a rejected type
			// leaves the command's collection unchanged.
			return objCommand.Parameters.Add(param);
		}
		

		/// <summary>
		/// Checks the data base connection.
		/// </summary>
		/// <returns></returns>
		public bool CheckDataBaseConnection()
		{
			bool connSuccess;
			DbConnection dbSpecificConnection = null;
			DbProviderFactory dbSpecificProvider = null;

			// Repeats the constructor's provider selection to get a factory for a throwaway
			// connection. The helper's own connection and its state are left untouched.
			switch (this.selectedProvider)
			{
				case Providers.SqlServer:
					dbSpecificProvider = System.Data.SqlClient.SqlClientFactory.Instance;
					break;
				case Providers.OleDb :
					dbSpecificProvider = System.Data.OleDb.OleDbFactory.Instance;
					break;
				case Providers.Oracle :
					dbSpecificProvider = System.Data.OracleClient.OracleClientFactory.Instance;
					break;
				case Providers.ODBC :
					dbSpecificProvider = System.Data.Odbc.OdbcFactory.Instance;
					break;
				case Providers.ConfigDefined :
					switch (ConfigurationManager.ConnectionStrings["connectionstring"].ProviderName)
					{
						case "System.Data.SqlClient":
							dbSpecificProvider = System.Data.SqlClient.SqlClientFactory.Instance;
							break;
						case "System.Data.OleDb":
							dbSpecificProvider = System.Data.OleDb.OleDbFactory.Instance;
							break;
						case "System.Data.OracleClient":
							dbSpecificProvider = System.Data.OracleClient.OracleClientFactory.Instance;
							break;
						case "System.Data.Odbc":
							dbSpecificProvider = System.Data.Odbc.OdbcFactory.Instance;
							break;
					}
					break;
			}
			
			try
			{
				// Opens and closes a separate connection with the same connection string, only to
				// test that the database can be reached.
				dbSpecificConnection =  dbSpecificProvider.CreateConnection();
				dbSpecificConnection.ConnectionString = this.strConnectionString;
				dbSpecificConnection.Open();
				dbSpecificConnection.Close();
				connSuccess = true;
			}
			catch (DbException dbException)
			{
				connSuccess = false;
				// A provider failure during Open is rethrown wrapped, so a failed check surfaces
				// as BaseDataException and not as a false return.
				throw new BaseDataException(GetType(), 0, "Database Connection Failed",dbException);
			}
			finally
			{
				// Runs on success and on failure, so the test connection is released in either
				// case.
				if (dbSpecificConnection != null)
				{
					dbSpecificConnection.Close();
					dbSpecificConnection.Dispose();
				}
			}
			
			
			return connSuccess;
		}


		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		public void Dispose()
		{
			// Closes the shared connection, then disposes it and the command. After this the
			// instance cannot run commands.
			objConnection.Close();
			objConnection.Dispose();
			objCommand.Dispose();
		}


		/// <summary>
		/// Executes the DataSet.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public DataSet ExecuteDataSet(string query)
		{
			// The shorter overloads default to CommandType.Text and CloseOnExit, and each one ends
			// in the full four-argument overload; the same pattern repeats for every Execute
			// family below.
			return ExecuteDataSet(query,CommandType.Text,ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the DataSet.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public DataSet ExecuteDataSet(string query,ConnectionState connectionstate)
		{
			return ExecuteDataSet(query, CommandType.Text, connectionstate);
		}

		/// <summary>
		/// Executes the DataSet.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <returns></returns>
		public DataSet ExecuteDataSet(string query, CommandType commandtype)
		{
			return ExecuteDataSet(query, commandtype, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the DataSet.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public DataSet ExecuteDataSet(string query, CommandType commandtype, ConnectionState connectionstate)
		{
			_logManager.Info("Execute DataSet");
			_logManager.Info("Query - " + query);
			_logManager.Info("CommandType - " + commandtype);
			_logManager.Info("ConnectionState - " + connectionstate);
			
			// A fresh adapter from the factory is used here, while ExecuteDataTable reuses
			// objAdapter. In both cases the select command is the shared command, carrying any
			// parameters added beforehand.
			DbDataAdapter dataadapter = objFactory.CreateDataAdapter();
			objCommand.CommandText = query;
			objCommand.CommandType = commandtype;
			dataadapter.SelectCommand = objCommand;
			
			DataSet dataset = new DataSet();

			try
			{
				// Fill opens the connection itself when it is closed and closes it again
				// afterwards. So the finally block only acts when the connection was already open,
				// for example left open by an earlier KeepOpen call.
				dataadapter.Fill(dataset);
				_logManager.Info("Execute DataSet Succeeded");
			}
			catch(Exception ex)
			{
				throw new BaseDataException(GetType(),0, "Execute DataSet failed",ex);
			}
			finally
			{
				_logManager.Info("Execute DataSet Clean Up");
				// Clearing here, on success or failure, makes parameters single-use: the next
				// query starts with an empty collection.
				objCommand.Parameters.Clear();
				// With KeepOpen an already-open connection stays open. With CloseOnExit it is
				// closed, but only if it is currently open.
				if (connectionstate == ConnectionState.CloseOnExit && objConnection.State == System.Data.ConnectionState.Open)
				{
					objConnection.Close();
				}

			}
			return dataset;
		}


		/// <summary>
		/// Executes the DataTable.
		/// </summary>
		/// <param name="query">The Query.</param>
		/// <returns></returns>
		public DataTable ExecuteDataTable(string query)
		{
			return ExecuteDataTable(query,CommandType.Text,ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the DataTable.
		/// </summary>
		/// <param name="query">The Query.</param>
		/// <param name="connectionstate">The ConnectionState.</param>
		/// <returns></returns>
		public DataTable ExecuteDataTable(string query, ConnectionState connectionstate)
		{
			return ExecuteDataTable(query, CommandType.Text, connectionstate);
		}

		/// <summary>
		/// Executes the DataTable.
		/// </summary>
		/// <param name="query">The Query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <returns></returns>
		public DataTable ExecuteDataTable(string query, CommandType commandtype)
		{
			return ExecuteDataTable(query,commandtype, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the DataTable.
		/// </summary>
		/// <param name="query">The Query.</param>
		/// <param name="commandtype">The CommandType.</param>
		/// <param name="connectionstate">The ConnectionState.</param>
		/// <returns></returns>
		public DataTable ExecuteDataTable(string query, CommandType commandtype, ConnectionState connectionstate)
		{
			_logManager.Info("Execute DataTable");
			_logManager.Debug("Query - " + query);
			_logManager.Debug("CommandType - " + commandtype);
			_logManager.Debug("ConnectionState - " + connectionstate);

			objCommand.CommandText = query;
			objCommand.CommandType = commandtype;
			// The shared adapter is given the shared command again on each call, so the previous
			// query's text has already been replaced before Fill runs.
			objAdapter.SelectCommand = objCommand;
			DataTable dataTable = new DataTable();
			
			try
			{
				// As in ExecuteDataSet, Fill opens a closed connection itself and closes it again.
				// A KeepOpen call made on a closed connection therefore still leaves it closed.
				objAdapter.Fill(dataTable);
				_logManager.Info("Execute DataTable Succeeded");
			}
			catch(Exception ex)
			{
				throw new BaseDataException(this.GetType(),0, "Execute DataTable failed",ex);
			}
			finally
			{
				_logManager.Info("Execute DataTable Clean Up");
				objCommand.Parameters.Clear();
				if (connectionstate == ConnectionState.CloseOnExit && objConnection.State == System.Data.ConnectionState.Open)
				{
					objConnection.Close();
				}
			}
			return dataTable;
		}


		/// <summary>
		/// Executes the NonQuery.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public int ExecuteNonQuery(string query)
		{
			return ExecuteNonQuery(query, CommandType.Text, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the NonQuery.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public int ExecuteNonQuery(string query, ConnectionState connectionstate)
		{
			return ExecuteNonQuery(query, CommandType.Text, connectionstate);
		}
        
		/// <summary>
		/// Executes the NonQuery.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <returns></returns>
		public int ExecuteNonQuery(string query, CommandType commandtype)
		{
			return ExecuteNonQuery(query, commandtype, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the NonQuery.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public int ExecuteNonQuery(string query, CommandType commandtype, ConnectionState connectionstate)
		{
			_logManager.Info("Execute NonQuery");
			_logManager.Debug("Query - " + query);
			_logManager.Debug("CommandType - " + commandtype);
			_logManager.Debug("ConnectionState - " + connectionstate);

			objCommand.CommandText = query;
			objCommand.CommandType = commandtype;
			// -1 is only a starting value. A failed execution throws, so any value returned comes
			// from the provider's ExecuteNonQuery.
			int result = -1;
			
			try
			{
				// ExecuteNonQuery, unlike Fill, needs an already-open connection, so it is opened
				// here if closed. A connection left open by a KeepOpen call is reused as it is.
				if (objConnection.State == System.Data.ConnectionState.Closed)
				{
					this.objConnection.Open();
					_logManager.Info("Connection Opened");
				}
				result = objCommand.ExecuteNonQuery();
				_logManager.Info("Execute NonQuery Succeeded");
			}
			catch(Exception ex)
			{
				throw new BaseDataException(GetType(),0, "Execute NonQuery failed",ex);
			}
			finally
			{	
				_logManager.Info("Execute NonQuery Clean Up");
				objCommand.Parameters.Clear();
				// CloseOnExit closes the connection even after a failure. KeepOpen leaves it open
				// for the next call, even when the command failed.
				if (connectionstate == ConnectionState.CloseOnExit)
				{
					objConnection.Close();
				}
			}
			return result;
		}


		/// <summary>
		/// Executes the Reader.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public DbDataReader ExecuteReader(string query)
		{
			return ExecuteReader(query, CommandType.Text, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the Reader.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public DbDataReader ExecuteReader(string query, ConnectionState connectionstate)
		{
			return ExecuteReader(query, CommandType.Text, connectionstate);
		}
		
		/// <summary>
		/// Executes the Reader.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <returns></returns>
		public DbDataReader ExecuteReader(string query, CommandType commandtype)
		{
			return ExecuteReader(query, commandtype, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the Reader.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public DbDataReader ExecuteReader(string query, CommandType commandtype, ConnectionState connectionstate)
		{
			_logManager.Info("Execute Reader");
			_logManager.Debug("Query - " + query);
			_logManager.Debug("CommandType - " + commandtype);
			_logManager.Debug("ConnectionState - " + connectionstate);

			objCommand.CommandText = query;
			objCommand.CommandType = commandtype;
			DbDataReader dataReader = null;
			
			try
			{
				// The reader needs an open connection for as long as it is read, so the connection
				// is opened here and the finally block never closes it.
				if (objConnection.State == System.Data.ConnectionState.Closed)
				{
					this.objConnection.Open();
				}
				// With CloseOnExit, closing is handed to the reader through
				// CommandBehavior.CloseConnection: the connection closes when the caller closes
				// the reader, so callers must close it. This early return still runs the finally
				// block but skips the success log line.
				if (connectionstate == ConnectionState.CloseOnExit)
				{
					return objCommand.ExecuteReader(CommandBehavior.CloseConnection);
				}
				else
				{
					// With KeepOpen the connection stays open after the caller closes the reader.
					dataReader = objCommand.ExecuteReader();
				}
				_logManager.Info("Execute Reader Succeeded");
			}
			catch(Exception ex)
			{
				// On failure there is no reader to close the connection, so CloseOnExit closes it
				// here before the wrapped exception is thrown.
				if (connectionstate == ConnectionState.CloseOnExit)
				{
					objConnection.Close();
				}
				throw new BaseDataException(GetType(),0, "Execute Reader failed",ex);
			}
			finally
			{
				_logManager.Info("Execute Reader Clean Up");
				// Parameters are cleared after ExecuteReader returns, on every path, so the next
				// call starts with an empty collection.
				objCommand.Parameters.Clear();
			}
			return dataReader;
		}


		/// <summary>
		/// Executes the Scalar.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public object ExecuteScalar(string query)
		{
			return ExecuteScalar(query, CommandType.Text, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the Scalar.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public object ExecuteScalar(string query, ConnectionState connectionstate)
		{
			return ExecuteScalar(query, CommandType.Text, connectionstate);
		}
		
		/// <summary>
		/// Executes the Scalar.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <returns></returns>
		public object ExecuteScalar(string query, CommandType commandtype)
		{
			return ExecuteScalar(query, commandtype, ConnectionState.CloseOnExit);
		}

		/// <summary>
		/// Executes the Scalar.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="commandtype">The commandtype.</param>
		/// <param name="connectionstate">The connectionstate.</param>
		/// <returns></returns>
		public object ExecuteScalar(string query, CommandType commandtype, ConnectionState connectionstate)
		{
			_logManager.Info("Execute Scalar");
			_logManager.Debug("Query - " + query);
			_logManager.Debug("CommandType - " + commandtype);
			_logManager.Debug("ConnectionState - " + connectionstate);

			objCommand.CommandText = query;
			objCommand.CommandType = commandtype;
			// ExecuteScalar gives the first column of the first row, or null when there are no
			// rows.
			object result = null;
			
			try
			{
				// Same opening rule as ExecuteNonQuery: the connection is opened only if closed,
				// and an open KeepOpen connection is reused.
				if (objConnection.State == System.Data.ConnectionState.Closed)
				{
					this.objConnection.Open();
					_logManager.Info("Connection Opened");
				}
				result = objCommand.ExecuteScalar();
				_logManager.Info("Execute Scalar Succeeded");
			}
			catch(Exception ex)
			{
				throw new BaseDataException(GetType(),0, "Execute Scalar failed",ex);
			}
			finally
			{
				_logManager.Info("Execute Scalar Clean Up");
				objCommand.Parameters.Clear();
				if (connectionstate == ConnectionState.CloseOnExit)
				{
					objConnection.Close();
				}
			}
			return result;
		}


		/// <summary>
		/// Gets the schema.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public DataTable GetSchema(string type, string[] filter)
		{
			_logManager.Info("Get Schema");
			_logManager.Debug("Type - " + type);
			_logManager.Debug("filter - " + filter.ToString());

			try
			{
				// Reading the schema needs an open connection, so it is opened here if closed.
				if (objConnection.State == System.Data.ConnectionState.Closed)
				{
					this.objConnection.Open();
					_logManager.Info("Connection Opened");
				}
				// Returns the provider's schema collection named by type, narrowed by the filter
				// values. A name the provider rejects is wrapped like any other failure.
				return objConnection.GetSchema(type, filter);
			}
			catch(Exception ex)
			{
				throw new BaseDataException(GetType(),0, "Get Schema failed",ex);
			}
			finally
			{
				_logManager.Info("Get Schema Clean Up");
				objCommand.Parameters.Clear();
				// There is no ConnectionState argument here: the connection is always closed
				// afterwards, even if an earlier KeepOpen call left it open.
				objConnection.Close();
			}
		}
	}
}
