/*
 * Checks DB_lib's school and student jobs against a new SQLite file for each test, built from the
 * schema and deleted again afterwards. xUnit makes a fresh class instance per test, so the
 * constructor and Dispose run around every test. Students are inserted with Program.Execute. Each
 * DB_lib call is then checked by its return value and by what later counts and reads see. HeldOpen
 * is checked after some calls to catch a connection they left open.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

// SB_main.UG_DB is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StudentBook
{
    public class DB_libTests : IDisposable
    {
        /// <summary>
        /// Built before the constructor sets UG_DB; this works because DB_lib reads the path on
        /// each call, not when it is created.
        /// </summary>
        readonly DB_lib db = new DB_lib();
        /// <summary>
        /// Passed as the birth date where no date filter is wanted, as the assertions below rely
        /// on.
        /// </summary>
        readonly DateTime any = DateTime.Today;

        // Each test gets a fresh database file made from the schema.
        public DB_libTests()
        {
            // A GUID name keeps each test's file apart from every other test's file in the temp
            // folder.
            SB_main.UG_DB = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // Running the schema creates the file, because SQLite makes a missing file on open.
            Program.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StudentBook.sql")));
        }

        public void Dispose()
        {
            File.Delete(SB_main.UG_DB);
        }

        // Whether a connection to the database file was left open: the pool's closed ones are let
        // go first, then the process's open files are looked through.
        bool HeldOpen()
        {
            // Closed connections kept in the pool still hold the file, so they are let go first;
            // only a connection left open by the code then shows up.
            SqliteConnection.ClearAllPools();
            // Each entry under /proc/self/fd is a link to a file the process has open, which only
            // exists on Linux; a link to the database file means a handle is still held.
            return Directory.GetFiles("/proc/self/fd").Any(f => new FileInfo(f).LinkTarget == SB_main.UG_DB);
        }

        // 学校番号 1: 2024 grade 3 class A 山田 (2007-04-05, 出席) and class B 佐藤 (2007-09-30, 欠席);
        // 学校番号 2: 2023 grade 1 class A 山田 (2009-01-10, 出席).
        void AddStudents()
        {
            // Dates go in as yyyy-MM-dd text, and the seven values fill the seven marks in order.
            string sql = "INSERT INTO sth_student (学校番号, 担当年度, 学年, クラス, 氏名, 生年月日, 同窓会出欠) VALUES (?, ?, ?, ?, ?, ?, ?)";
            Program.Execute(sql, 1, 2024, 3, "A", "山田", "2007-04-05", "出席");
            Program.Execute(sql, 1, 2024, 3, "B", "佐藤", "2007-09-30", "欠席");
            Program.Execute(sql, 2, 2023, 1, "A", "山田", "2009-01-10", "出席");
        }

        [Fact]
        public void SchoolPut_RegistersAndReturnsNewId()
        {
            // A fresh file gives ids from 1 in the order the schools are added.
            Assert.Equal(1, db.sub_school_put("北高校"));
            Assert.Equal(2, db.sub_school_put("南高校"));
            Assert.Equal(2, db.sub_school_cnt(0));
        }

        [Fact]
        public void SchoolGetByName_ReturnsItsId()
        {
            db.sub_school_put("北高校");
            db.sub_school_put("南高校");
            Assert.Equal(2, db.sub_school_get("南高校"));
        }

        [Fact]
        public void SchoolGetNames_ReadsEveryNameOrTheOneWithThatId()
        {
            db.sub_school_put("北高校");
            db.sub_school_put("南高校");
            string[] names = new string[2];
            // Id 0 reads every name into the array in id order and returns how many were read.
            Assert.Equal(2, db.sub_school_get(0, ref names));
            Assert.Equal(new[] { "北高校", "南高校" }, names);
            names = new string[1];
            Assert.Equal(1, db.sub_school_get(2, ref names));
            Assert.Equal("南高校", names[0]);
        }

        [Fact]
        public void SchoolUpdate_RenamesAndReturnsId()
        {
            db.sub_school_put("北高校");
            db.sub_school_put("東高校");
            // Returns the renamed school's id, 2, after which the old name finds nothing.
            Assert.Equal(2, db.sub_school_update("東高校", "西高校"));
            Assert.Equal(2, db.sub_school_get("西高校"));
            Assert.Equal(0, db.sub_school_get("東高校"));
        }

        [Fact]
        public void SchoolDelete_RemovesOneOrEverySchool()
        {
            db.sub_school_put("北高校");
            db.sub_school_put("南高校");
            db.sub_school_put("東高校");
            // Returns the number of rows removed; id 0 then removes the two that are left.
            Assert.Equal(1, db.sub_school_delete(2));
            Assert.False(HeldOpen());
            Assert.Equal(0, db.sub_school_get("南高校"));
            Assert.Equal(2, db.sub_school_delete(0));
            Assert.Equal(0, db.sub_school_cnt(0));
        }

        [Fact]
        public void SchoolCnt_CountsEverySchoolOrOne()
        {
            db.sub_school_put("北高校");
            db.sub_school_put("南高校");
            Assert.Equal(2, db.sub_school_cnt(0));
            // A given id counts 1 when it exists, and 0 for id 3, which was never added.
            Assert.Equal(1, db.sub_school_cnt(2));
            Assert.Equal(0, db.sub_school_cnt(3));
        }

        [Fact]
        public void StudentCnt_CountsEveryRow()
        {
            AddStudents();
            Assert.Equal(3, db.sub_student_cnt());
        }

        [Fact]
        public void StudentCnt2_CountsByEachFilter()
        {
            AddStudents();
            // Traced over AddStudents: no filter gives 3, school 1 gives 2, year 2023 gives 1,
            // grade 3 gives 2, all four fields give 山田 alone, and birth date 2007-09-30 gives 佐藤
            // alone.
            Assert.Equal(3, db.sub_student_cnt2(0, 0, 0, "", "", any));
            Assert.Equal(2, db.sub_student_cnt2(1, 0, 0, "", "", any));
            Assert.Equal(1, db.sub_student_cnt2(0, 2023, 0, "", "", any));
            Assert.Equal(2, db.sub_student_cnt2(0, 0, 3, "", "", any));
            Assert.Equal(1, db.sub_student_cnt2(1, 2024, 3, "A", "山田", any));
            Assert.Equal(1, db.sub_student_cnt2(0, 0, 0, "", "", new DateTime(2007, 9, 30)));
        }

        [Fact]
        public void StudentCnt2Kind_FiltersByAttendanceOnlyForKind1WithKeyword()
        {
            AddStudents();
            // Kind 1 with 出席 drops 佐藤 (欠席) and counts the two 山田 rows. An empty keyword or kind 2
            // puts all 3 rows back.
            Assert.Equal(2, db.sub_student_cnt2(0, 0, 0, "", "", any, 1, "出席"));
            Assert.Equal(1, db.sub_student_cnt2(1, 2024, 3, "A", "山田", any, 1, "出席"));
            Assert.Equal(0, db.sub_student_cnt2(1, 0, 0, "B", "", new DateTime(2007, 9, 30), 1, "出席"));
            Assert.Equal(3, db.sub_student_cnt2(0, 0, 0, "", "", any, 1, ""));
            Assert.Equal(3, db.sub_student_cnt2(0, 0, 0, "", "", any, 2, "出席"));
        }

        [Fact]
        public void StudentGet_ReadsTheMatchingRecord()
        {
            AddStudents();
            string[] sdata = new string[32];
            Assert.Equal(1, db.sub_student_get(1, 2024, 3, "A", "山田", any, ref sdata));
            // Slot 0 holds the school number, 1 the year, 3 the grade, 6 the class and 9 the birth
            // date, written as yyyy/MM/dd.
            Assert.Equal(new[] { "1", "2024", "3", "A", "2007/04/05" }, new[] { sdata[0], sdata[1], sdata[3], sdata[6], sdata[9] });
            // The birth date alone finds the school-2 row.
            Assert.Equal(1, db.sub_student_get(0, 0, 0, "", "", new DateTime(2009, 1, 10), ref sdata));
            Assert.Equal("2", sdata[0]);
        }

        [Fact]
        public void StudentGet_FallsBackOnEmptyColumnsAndReturns0OnNoMatch()
        {
            // Only 学校番号 and 氏名 are set, so every other column of this row is NULL; the next row
            // lacks 学校番号 as well.
            Program.Execute("INSERT INTO sth_student (学校番号, 氏名) VALUES (?, ?)", 5, "田中");
            Program.Execute("INSERT INTO sth_student (氏名) VALUES (?)", "鈴木");
            string[] sdata = new string[32];
            Assert.Equal(1, db.sub_student_get(5, 0, 0, "", "", any, ref sdata));
            // Empty columns are expected to come back as "0" for the year, "" for slot 2, and
            // today's date in slot 9.
            Assert.Equal(new[] { "5", "0", "", any.ToString("yyyy/MM/dd") }, new[] { sdata[0], sdata[1], sdata[2], sdata[9] });
            // Expected 0 both for 鈴木, whose row has no 学校番号, and for 佐藤, who has no row at all.
            Assert.Equal(0, db.sub_student_get(0, 0, 0, "", "鈴木", any, ref sdata));
            Assert.Equal(0, db.sub_student_get(0, 0, 0, "", "佐藤", any, ref sdata));
        }

        [Fact]
        public void StudentDelete_RemovesTheMatchingRows()
        {
            AddStudents();
            Assert.Equal(1, db.sub_student_delete(1, 2024, 3, "A", "山田", any));
            Assert.False(HeldOpen());
            // Deleting by birth date alone removes 佐藤, which leaves only the school-2 row.
            Assert.Equal(1, db.sub_student_delete(0, 0, 0, "", "", new DateTime(2007, 9, 30)));
            Assert.Equal(1, db.sub_student_cnt());
            Assert.Equal(1, db.sub_student_cnt2(2, 0, 0, "", "", any));
        }

        [Fact]
        public void SchoolCalls_ReturnZeroForEmptyAllAndUnknownNames()
        {
            db.sub_school_put("ALL");
            db.sub_school_put("北高校");
            // The stored name ALL is expected to be found as 0, and HeldOpen then checks that this
            // path closed its connection too.
            Assert.Equal(0, db.sub_school_get("ALL"));
            Assert.False(HeldOpen());
            // An empty name adds nothing: the read below still finds only the two schools added
            // above.
            Assert.Equal(0, db.sub_school_put(""));
            Assert.Equal(0, db.sub_school_get("南高校"));
            Assert.Equal(0, db.sub_school_update("南高校", "西高校"));
            Assert.Equal(0, db.sub_school_update("ALL", "西高校"));
            Assert.Equal(0, db.sub_school_update("北高校", ""));
            string[] names = new string[2];
            Assert.Equal(2, db.sub_school_get(0, ref names));
            Assert.Equal(new[] { "ALL", "北高校" }, names);
        }

        [Fact]
        public void Deletes_OfWhatIsNotThere_Return0AndRemoveNothing()
        {
            AddStudents();
            // School 3 has no students, so nothing is removed and the count stays 3.
            Assert.Equal(0, db.sub_student_delete(3, 0, 0, "", "", any));
            Assert.Equal(3, db.sub_student_cnt());
            Assert.Equal(0, db.sub_school_delete(0));
            db.sub_school_put("北高校");
            // Id 2 was never added, so nothing is removed and 北高校 stays.
            Assert.Equal(0, db.sub_school_delete(2));
            Assert.Equal(1, db.sub_school_cnt(0));
        }
    }
}
