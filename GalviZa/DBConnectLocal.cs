/*
 * Runs SQL text straight against the database in Utilities.ConnectionString, and each call opens
 * its own connection. Results come back as a DataTable, a DataSet, a live SqlDataReader, an
 * affected-row count or the first cell as a string. The text runs exactly as passed, with no
 * parameters, so the caller supplies the whole statement. Errors from connecting or executing
 * reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace GalviZa
{
    class DBConnectLocal
    {
        /// <summary>
        /// Fills a DataTable through SqlDataAdapter; the using declaration disposes the connection
        /// when the method leaves, even if Fill throws.
        /// </summary>
        public static DataTable PopulateDTERP(String SqlCommand)
        {
            try
            {
                DataTable dt = new DataTable();
                // Only the exact empty string returns early without touching the database; null or
                // whitespace goes on to SqlCommand.
                if (SqlCommand == "")
                { return dt; }
                else
                {
                    using SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                    strConn.Open();
                    SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                    strCmd.CommandType = CommandType.Text;


                    SqlDataAdapter adapter = new SqlDataAdapter();
                    adapter.SelectCommand = strCmd;
                    adapter.Fill(dt);

                    strConn.Close();
                    return dt;
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Works like PopulateDTERP but fills a DataSet, so a batch with several SELECTs yields one
        /// DataTable per result set, named Table, Table1 and so on.
        /// </summary>
        public static DataSet PopulateDSERP(String SqlCommand)
        {
            try
            {
                DataSet ds = new DataSet();
                if (SqlCommand == "")
                { return ds; }
                else
                {
                    using SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                    strConn.Open();

                    SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                    strCmd.CommandType = CommandType.Text;

                    SqlDataAdapter adapter = new SqlDataAdapter();
                    adapter.SelectCommand = strCmd;
                    adapter.Fill(ds);

                    strConn.Close();
                    return ds;
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Returns an open reader and does not dispose its connection here.
        /// CommandBehavior.CloseConnection makes closing or disposing the reader close the
        /// connection, so the caller must do that. Unlike the other methods, an empty string is not
        /// short-circuited.
        /// </summary>
        public static SqlDataReader PopulateDrERP(String SqlCommand)
        {
            try
            {
                SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                strConn.Open();
                SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                SqlDataReader functionReturnValue = strCmd.ExecuteReader(CommandBehavior.CloseConnection);
                return functionReturnValue;
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        public static int ExecQryERP(String SqlCommand)
        {
            try
            {
                using SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                strConn.Open();

                SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                strCmd.CommandType = CommandType.Text;
                // ExecuteNonQuery gives the affected-row count, for example 3 for an UPDATE that
                // touches three rows, or -1 for statements such as SELECT.
                object Result = strCmd.ExecuteNonQuery();
                strConn.Close();

                if (Result != null)
                {
                    return Convert.ToInt32(Result);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static String ExecQrySclrERP(String SqlCommand)
        {
            try
            {
                using SqlConnection strConn = new SqlConnection(Utilities.ConnectionString);
                strConn.Open();

                SqlCommand strCmd = new SqlCommand(SqlCommand, strConn);
                strCmd.CommandType = CommandType.Text;
                // ExecuteScalar reads the first column of the first row. With no rows it yields
                // null and the method returns "", and a database NULL (DBNull) also converts to
                // "".
                object result = strCmd.ExecuteScalar();
                strConn.Close();

                if (result != null)
                {
                    return Convert.ToString(result);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception er)
            {
                throw er;
            }
        }
    }
}
