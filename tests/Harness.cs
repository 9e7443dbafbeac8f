using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Threading;
using BraroLio;

// The jobs share one database, one settings file and one input folder.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What the job tests share: the folders the setup script made, the settings file, the database,
    /// and one pass of a worker loop run until its result shows.
    /// </summary>
    static class Harness
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        public static readonly string Run = Path.GetFullPath(Path.Combine(Bin, "..", "run"));
        public static readonly string In = Path.Combine(Run, "in");
        public static readonly string Out = Path.Combine(Run, "out");
        public const string Cnpj = "11222333000181";

        /// <summary>Sets field <paramref name="field"/> of the settings' first line until disposed.</summary>
        public static IDisposable Setting(int field, string value)
        {
            string file = Path.Combine(Bin, "FNOCEFNTRA.DLL");
            string[] lines = File.ReadAllLines(file);
            string old = lines[0];
            string[] fields = old.Split('|');
            fields[field] = value;
            lines[0] = string.Join("|", fields);
            File.WriteAllLines(file, lines);
            return new Restore(() => { lines[0] = old; File.WriteAllLines(file, lines); });
        }

        /// <summary>Runs one worker pass on its own thread until done() holds, then wakes it from its sleep.</summary>
        public static bool RunPass(ThreadStart pass, Func<bool> done, int seconds = 90)
        {
            Sincronize.initExec();
            var thread = new Thread(pass);
            thread.Start();
            DateTime end = DateTime.Now.AddSeconds(seconds);
            bool ok;
            while (!(ok = done()) && DateTime.Now < end && thread.IsAlive)
                Thread.Sleep(200);
            ok = ok || done();
            thread.Interrupt();
            thread.Join(10000);
            return ok;
        }

        public static Mysql Db()
        {
            Configs c = Configs.getConfs();
            return new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
        }

        public static int Exec(string sql, params object[] args)
        {
            Mysql db = Db();
            try
            {
                OdbcCommand cmd = db.getStatement(sql);
                foreach (object a in args) cmd.Parameters.AddWithValue("@p", a ?? DBNull.Value);
                return cmd.ExecuteNonQuery();
            }
            finally { db.close(); }
        }

        public static DataRow[] Query(string sql, params object[] args)
        {
            Mysql db = Db();
            try
            {
                OdbcCommand cmd = db.getStatement(sql);
                foreach (object a in args) cmd.Parameters.AddWithValue("@p", a ?? DBNull.Value);
                var table = new DataTable();
                new OdbcDataAdapter(cmd).Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
            finally { db.close(); }
        }

        /// <summary>Drops a file into the input folder.</summary>
        public static string Drop(string name, string text)
        {
            Directory.CreateDirectory(In);
            string path = Path.Combine(In, name);
            File.WriteAllText(path, text);
            return path;
        }

        sealed class Restore : IDisposable
        {
            readonly Action undo;
            public Restore(Action undo) { this.undo = undo; }
            public void Dispose() { undo(); }
        }
    }
}
