/*
 * Page handlers put objects into ASP.NET session state and then look at how that state is stored
 * in SQL Server. One button stores a serializable Logo, and another stores a DataSet of product
 * photos and also writes that DataSet to disk as XML, both plain and gzip-compressed, so the sizes
 * can be compared. A third reads the raw session columns for a typed session id and prints their
 * byte lengths. The handlers share nothing but Session and the files on disk.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Data.SqlTypes;

namespace OldStyleSession
{
    public class _Default : Page
    {
        protected HtmlForm form1;
        protected Button btnAddToSession;
        protected Button btnAddDataTable;
        protected TextBox txtSessionId;
        protected Button btnWriteSession;

        protected void btnAddToSession_Click(object sender, EventArgs e)
        {
            // get the logo
            Logo logo = new Logo() { Name = "Car", CreationTime = DateTime.Now,
                FileContent = File.ReadAllText(Server.MapPath("/Bilgiler.txt")) };

            // add it to session
            Session.Add("Logo", logo);
        }

        protected void btnAddDataTable_Click(object sender, EventArgs e)
        {
            using (SqlConnection cn = new SqlConnection(
                "data source=.;database=AdventureWorks;integrated security=SSPI"))
            {
                using (SqlDataAdapter da = new SqlDataAdapter(
                    "select * from Production.ProductPhoto", cn))
                {
                    DataSet ds = new DataSet("ProductPhoto");

                    da.Fill(ds);

                    Session.Add("ProductPhoto", ds);

                    // write uncompressed
                    FileStream fs = new FileStream(@"c:\DataSet.bin", FileMode.Create,
                        FileAccess.Write);

                    // WriteSchema saves the table schema along with the rows, so the file can be
                    // read back into a DataSet with its column types.
                    ds.WriteXml(fs, XmlWriteMode.WriteSchema);

                    // The file is closed here because the next step reads it back whole with
                    // File.ReadAllBytes.
                    fs.Close();

                    // write compressed
                    FileStream zip = new FileStream(@"c:\DataSetZip.bin", FileMode.Create,
                        FileAccess.Write);

                    GZipStream gzip = new GZipStream(zip,
                        CompressionMode.Compress);

                    byte[] buff = File.ReadAllBytes(@"c:\DataSet.bin");

                    gzip.Write(buff, 0, buff.Length);

                    // Closing the GZipStream flushes its last compressed block into zip, so it
                    // must come before zip is closed.
                    gzip.Close();

                    zip.Close();
                }
            }
        }

        protected void btnWriteSession_Click(object sender, EventArgs e)
        {
            using (SqlConnection cn = new SqlConnection(
                "data source=.;database=SessionDB;integrated security=SSPI"))
            {
                SqlCommand cmd = new SqlCommand(
                    "Select SessionItemShort,SessionItemLong From AspStateTempSessions " +
                    "Where SessionId=@SessionId", cn);

                // An unknown session id gives no row, and nothing is written.
                cmd.Parameters.AddWithValue("@SessionId", txtSessionId.Text);

                cn.Open();

                // With CloseConnection, closing dr also closes cn.
                SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                if (dr.Read())
                {
                    SqlBytes itemShort = dr.GetSqlBytes(0);
                    SqlBytes itemLong = dr.GetSqlBytes(1);

                    // Either column may be SQL NULL, so IsNull is checked before Length and 0 is
                    // reported instead.
                    Response.Write(string.Format("SessionItemShort length = {0}, SessionItemLong length = {1}",
                        itemShort.IsNull ? 0 : itemShort.Length,
                        itemLong.IsNull ? 0 : itemLong.Length));
                }

                dr.Close();
            }
        }
    }
}
