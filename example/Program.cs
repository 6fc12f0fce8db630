/*
 * Takes the database file path from the first argument into SB_main.UG_DB, which both Execute and
 * DB_lib read, so it must be set before either runs. A missing file is first built by running the
 * StudentBook.sql schema through Execute. Main then calls each school job on three names, adds two
 * students with direct inserts, and calls the student jobs, printing every result.
 */
using System;
using System.Data.OleDb;
using System.IO;

namespace StudentBook
{
    // The caller's part: sets the database file, makes it from the schema when it is missing,
    // and runs every job of DB_lib once on made-up data.
    class Program
    {
        static void Main(string[] args)
        {
            // Throws IndexOutOfRangeException when no argument is given.
            SB_main.UG_DB = args[0];
            if (!File.Exists(SB_main.UG_DB))
            {
                // The schema is read from the program's own directory, not the working directory,
                // and its whole text goes out as one command.
                Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StudentBook.sql")));
            }
            DB_lib db = new DB_lib();
            DateTime any = DateTime.Today;

            int kita = db.sub_school_put("北高校");
            Console.WriteLine("sub_school_put(\"北高校\") = " + kita);
            Console.WriteLine("sub_school_put(\"南高校\") = " + db.sub_school_put("南高校"));
            int higashi = db.sub_school_put("東高校");
            Console.WriteLine("sub_school_put(\"東高校\") = " + higashi);
            Console.WriteLine("sub_school_get(\"南高校\") = " + db.sub_school_get("南高校"));
            // The rename keeps the row's id, so higashi still points at the row now called 西高校
            // when it is deleted below.
            Console.WriteLine("sub_school_update(\"東高校\", \"西高校\") = " + db.sub_school_update("東高校", "西高校"));
            // The array is sized from the live count, so the name read below has exactly one slot
            // per school.
            string[] names = new string[db.sub_school_cnt(0)];
            Console.WriteLine("sub_school_get(0, ref names) = " + db.sub_school_get(0, ref names) + ": " + string.Join(", ", names));
            Console.WriteLine("sub_school_delete(" + higashi + ") = " + db.sub_school_delete(higashi));
            Console.WriteLine("sub_school_cnt(0) = " + db.sub_school_cnt(0));

            // DB_lib has no call that adds a student, so they are added here as the rest of the
            // program would.
            string sql = "INSERT INTO sth_student (学校番号, 担当年度, 学年, クラス, 氏名, 姓, 名, 生年月日, 同窓会出欠) VALUES (?, 2024, 3, 'A', ?, ?, ?, ?, ?)";
            // The six values fill the six ? marks in order: 学校番号, 氏名, 姓, 名, the birth date as
            // yyyy-MM-dd text, and 同窓会出欠.
            Execute(sql, kita, "山田太郎", "山田", "太郎", "2007-04-05", "出席");
            Execute(sql, kita, "佐藤花子", "佐藤", "花子", "2007-09-30", "欠席");
            Console.WriteLine("sub_student_cnt() = " + db.sub_student_cnt());
            // The tests expect 0, an empty string and today's date to leave that field unfiltered,
            // so only school, year, grade and class narrow this count.
            Console.WriteLine("sub_student_cnt2(" + kita + ", 2024, 3, \"A\", \"\", today) = " + db.sub_student_cnt2(kita, 2024, 3, "A", "", any));
            Console.WriteLine("sub_student_cnt2(0, 0, 0, \"\", \"\", today, 1, \"出席\") = " + db.sub_student_cnt2(0, 0, 0, "", "", any, 1, "出席"));
            string[] sdata = new string[32];
            Console.WriteLine("sub_student_get(0, 0, 0, \"\", \"山田太郎\", 2007/04/05, ref sdata) = "
                + db.sub_student_get(0, 0, 0, "", "山田太郎", new DateTime(2007, 4, 5), ref sdata) + ": " + string.Join(" | ", sdata));
            Console.WriteLine("sub_student_delete(0, 0, 0, \"\", \"佐藤花子\", today) = " + db.sub_student_delete(0, 0, 0, "", "佐藤花子", any));
            Console.WriteLine("sub_student_cnt() = " + db.sub_student_cnt());
        }

        // Runs one statement with its values bound to the "?" marks in order.
        internal static void Execute(string sql, params object[] values)
        {
            // Only the file path goes into the connection string, and each call opens and closes
            // its own connection, so nothing is kept between statements.
            OleDbConnection Conn = new OleDbConnection("Data Source=" + SB_main.UG_DB);
            Conn.Open();
            OleDbCommand OleDbCmd = new OleDbCommand(sql, Conn);
            foreach (object v in values)
            {
                // The name is passed over; only the order of these calls decides which ? mark each
                // value fills.
                OleDbCmd.Parameters.AddWithValue("?", v);
            }
            OleDbCmd.ExecuteNonQuery();
            Conn.Close();
        }
    }
}
