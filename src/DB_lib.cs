/*
 * Looks up, counts, inserts, renames and deletes rows in two tables, sth_student and sth_school,
 * in the database file named by SB_main.UG_DB. Each method builds its own OLE DB connection and
 * closes it before returning. The student methods share one filter scheme: each nonzero number,
 * each nonempty string, and a birth date other than today adds an equality condition joined by
 * AND, so unset arguments widen the match. The delete methods first call a count method with the
 * same arguments and return that count, while the school insert and rename methods turn names into
 * IDs through the name lookup. All int-returning methods catch exceptions and return 0, so 0
 * stands for no match and for failure alike.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace StudentBook
{
    /// <summary>
    /// Holds no connection between calls; the only state kept on an instance is the column-type
    /// table filled by sub_student_get.
    /// </summary>
    class DB_lib
    {
        /// <summary>
        /// Type code per column position of sth_student: 1 is read as an integer, 2 as a string, 3
        /// as a date. It stays null until sub_student_get runs, and each call to that method
        /// rebuilds it.
        /// </summary>
        public int[] STUDENT_TYPE;

        public DB_lib()
        { }
        //=========================================
        // テーブルからレコードを取得する
        // sdata←レコードデータが返される配列
        // 戻り値、取得件数(エラー時は0)
        // int子←参照先学校番号、年次、学年、クラス名、氏名、生年月日
        //=========================================
        public int sub_student_get(int sno, int nendo, int nen, string cls, string nm, DateTime b, ref string[] sdata)
        {
            // Ends as 1 when one row has been copied, and stays 0 otherwise; this method never
            // reports more than one row.
            int rt_value;
            // s_key and now_date use the same format, so comparing them tells whether b falls on
            // today's date, whatever its time of day.
            string s_key = b.ToString("yyyy/MM/dd");
            // The custom format copies the # characters unchanged, giving a date literal such as
            // #2001/04/05#. The / is replaced by the current culture's date separator.
            string t_key = b.ToString("#yyyy/MM/dd#");

            string now_date = DateTime.Today.ToString("yyyy/MM/dd");

            string str;
            // String filter values collected in the same order their ? placeholders are appended
            // to the query text.
            List<string> prm = new List<string>();
            OleDbDataReader OleDbDR;
            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                int cnt1;
                cnt1 = 0;
                rt_value = 0;

                // Thirty-two entries, one per column of a SELECT * result, matched by ordinal
                // position. The caller's sdata array must have at least this many slots, and the
                // table's column order must match this list.
                STUDENT_TYPE = new int[]{
                        1,//sno0
                        1,//年次1
                        2,//年次2
                        1,//学年1
                        1,//学年2
                        2,//組1
                        2,//クラス
                        2,//姓
                        2,//名
                        3,//誕生日
                        2,//性別
                        2,//郵便番号
                        2,//郵便番号1
                        2,//郵便番号2
                        2,//住所1
                        2,//住所2
                        2,//住所3
                        2,//TELNO
                        2,//電話番号
                        2,//電話番号1
                        2,//電話番号2
                        2,//FAXNO
                        2,//FAX番号
                        2,//FAX番号1
                        2,//FAX番号2
                        2,//メールアドレス
                        2,//校長先生たより
                        2,//住所登録日
                        2,//転入転出
                        2,//転出日
                        2,//転入日
                        2 //留年日
                    };

                Conn.Open();
                // With every filter unset (0, "", and b on today's date), no WHERE clause is added
                // and every student row qualifies.
                str = "SELECT * FROM sth_student";
                // Integer filters are appended as literal text; 0 means "do not filter on this
                // column".
                if (sno != 0)
                {
                    if (cnt1 == 0)
                    {
                        // Each block adds WHERE only when cnt1 is still 0 and AND otherwise. This
                        // first block needs no AND branch because nothing can precede it.
                        str += " WHERE ";
                    }
                    str += "学校番号=" + sno;
                    cnt1++;
                }
                if (nendo != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "担当年度=" + nendo;
                    cnt1++;
                }
                if (nen != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "学年=" + nen;
                    cnt1++;
                }
                // String filters use a ? placeholder and push the value into prm, so a value such
                // as O'Neil is passed as data and not parsed as SQL.
                if (cls != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "クラス=?";
                    prm.Add(cls);
                    cnt1++;
                }
                if (nm != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "氏名=?";
                    prm.Add(nm);
                    cnt1++;
                }
                // The birth-date condition is added only when b is not today. Passing
                // DateTime.Today therefore means "any birth date", and a student actually born
                // today cannot be matched by birth date.
                if (s_key != now_date)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "生年月日=" + t_key;
                    cnt1++;
                }
                OleDbCmd = new OleDbCommand(str, Conn);
                // OLE DB binds ? placeholders by position and ignores the "?" name, so the
                // parameters must be added in the same order as prm was filled. For example, with
                // cls "A" and nm "Sato", the query is "...クラス=? AND 氏名=?" and the values bind as
                // "A" then "Sato".
                foreach (string p in prm)
                {
                    OleDbCmd.Parameters.AddWithValue("?", p);
                }
                OleDbDR = OleDbCmd.ExecuteReader();
                // Only the first matching row is read. If no row matches, Read returns false and
                // the first GetInt32 below throws, which the catch turns into a return of 0.
                OleDbDR.Read();
                try
                {
                    // Column i of the reader goes to sdata[i], so the values come back as strings
                    // in the table's column order.
                    for (int i = 0; i < STUDENT_TYPE.Length; i++)
                    {
                        if (STUDENT_TYPE[i] == 1)
                        {
                            // Column 0 has no fallback. A missing row or an unreadable first
                            // column aborts the whole read, while other integer columns degrade to
                            // "0".
                            if (i != 0)
                            {
                                try
                                {
                                    sdata[i] = OleDbDR.GetInt32(i).ToString();
                                }
                                catch
                                {
                                    sdata[i] = "0";
                                }
                            }
                            else
                            {
                                sdata[i] = OleDbDR.GetInt32(i).ToString();
                            }
                        }
                        else
                        {
                            if (STUDENT_TYPE[i] == 3)
                            {
                                try
                                {
                                    sdata[i] = OleDbDR.GetDateTime(i).ToString("yyyy/MM/dd");
                                }
                                catch
                                {
                                    // An unreadable date, such as a DBNull, becomes today's date.
                                    // Passing that value back as b to these methods then turns the
                                    // birth-date filter off.
                                    sdata[i] = DateTime.Today.ToString("yyyy/MM/dd");
                                }
                            }
                            else
                            {
                                try
                                {
                                    sdata[i] = OleDbDR.GetString(i);
                                }
                                catch
                                {
                                    // An unreadable or null text column becomes an empty string.
                                    sdata[i] = "";
                                }
                            }
                        }
                    }
                    rt_value++;
                    Conn.Close();
                }
                catch (Exception e)
                {
                    // Reached when no row matched or column 0 could not be read; slots of sdata
                    // written before the failure keep their new values.
                    Conn.Close();
                    return 0;
                }
            }
            catch (Exception e)
            {
                Conn.Close();
                return 0;
            }
            return rt_value;
        }

        //=========================================
        // テーブルのレコードを削除する（単体のみ)
        // 戻り値、削除件数(エラー時は0)
        // int子←参照先学校番号、年次、学年、クラス名、氏名、生年月日
        //=========================================
        public int sub_student_delete(int sno, int nendo, int nen, string cls, string nm, DateTime b)
        {
            int rt_value = 0;


            // Counts the matching rows first with the same arguments; when nothing matches, no
            // connection is opened for the delete.
            rt_value = sub_student_cnt2(sno, nendo, nen, cls, nm, b);
            if (rt_value == 0)
            {
                return 0;
            }
            string s_key = b.ToString("yyyy/MM/dd");
            string t_key = b.ToString("#yyyy/MM/dd#");

            string now_date = DateTime.Today.ToString("yyyy/MM/dd");

            string str;
            List<string> prm = new List<string>();
            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                int cnt1;
                cnt1 = 0;
                Conn.Open();
                // The WHERE clause is built exactly as in sub_student_cnt2, so the delete hits the
                // same rows that were counted. Nothing limits it to one row, and with all filters
                // unset it removes every student row.
                str = "DELETE FROM sth_student";

                if (sno != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    str += "学校番号=" + sno;
                    cnt1++;
                }
                if (nendo != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "担当年度=" + nendo;
                    cnt1++;
                }
                if (nen != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "学年=" + nen;
                    cnt1++;
                }
                if (cls != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "クラス=?";
                    prm.Add(cls);
                    cnt1++;
                }
                if (nm != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "氏名=?";
                    prm.Add(nm);
                    cnt1++;
                }
                // As in the other student methods, a b on today's date leaves birth date out of
                // the condition.
                if (s_key != now_date)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "生年月日=" + t_key;
                    cnt1++;
                }

                OleDbCmd = new OleDbCommand(str, Conn);
                foreach (string p in prm)
                {
                    OleDbCmd.Parameters.AddWithValue("?", p);
                }
                // The number of rows actually affected is not used; the method returns the count
                // taken before the delete.
                OleDbCmd.ExecuteNonQuery();
                Conn.Close();
            }
            catch (Exception e)
            {
                Conn.Close();
                return 0;
            }
            // Returns the count taken before the delete, or 0 if that count or the delete failed.
            return rt_value;
        }

        //=========================================
        // テーブルから学校名レコードを取得する
        // Ref&str[]←レコードデータが返される配列
        // 戻り値、取得件数(エラー時は0)
        // int子←参照先学校番号
        //=========================================
        public int sub_school_get(int sno, ref string[] snm)
        {
            string str;
            int rt_value = 0;

            OleDbDataReader OleDbDR;
            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                Conn.Open();
                // sno 0 selects the names of all schools; any other value selects the single
                // school whose ID equals sno.
                if (sno == 0)
                {
                    str = "SELECT 学校名 FROM sth_school";
                }
                else
                {
                    str = "SELECT 学校名 FROM sth_school WHERE ID=" + sno;
                }
                OleDbCmd = new OleDbCommand(str, Conn);
                OleDbDR = OleDbCmd.ExecuteReader();
                // Names are stored from snm[0] upward, one per row. The caller must size snm for
                // every row; if it is too short, the index error is caught and 0 is returned, with
                // the names already stored left in the array.
                while (OleDbDR.Read())
                {
                    snm[rt_value] = OleDbDR.GetString(0);
                    rt_value++;
                }
                Conn.Close();
            }
            catch (Exception e)
            {
                // Also reached when a name is null, since GetString cannot read a null value.
                Conn.Close();
                return 0;
            }
            return rt_value;
        }
        //
        // ■学校番号を求める
        //

        public int sub_school_get(string schname)
        {
            string str;
            int rt_value = 0;

            OleDbDataReader OleDbDR;
            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                Conn.Open();
                // "ALL" is treated as a request for no single school and yields 0 without running
                // a query, matching the 0 that the other methods use for all schools.
                if (schname == "ALL")
                {
                    Conn.Close();
                    return 0;
                }
                else
                {
                    str = "SELECT ID FROM sth_school WHERE 学校名=?";
                }
                OleDbCmd = new OleDbCommand(str, Conn);
                OleDbCmd.Parameters.AddWithValue("?", schname);
                OleDbDR = OleDbCmd.ExecuteReader();

                try
                {
                    // Only the first row is used, so if two schools share a name, the ID of
                    // whichever row the reader returns first is given back.
                    OleDbDR.Read();
                    // No matching row makes GetInt32 throw, and the catch returns 0, so 0 means
                    // unknown name as well as error.
                    rt_value = OleDbDR.GetInt32(0);
                    Conn.Close();
                }
                catch (Exception e)
                {
                    Conn.Close();
                    return 0;
                }
            }
            catch (Exception e)
            {
                Conn.Close();
                return 0;
            }
            return rt_value;
        }
        //
        // ■学校名の登録
        //
        public int sub_school_put(string schname)
        {
            string str;
            int rt_value = 0;

            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                Conn.Open();
                // An empty name is rejected before any insert, returning 0.
                if (schname == "")
                {
                    Conn.Close();
                    return 0;
                }
                else
                {
                    str = "INSERT INTO sth_school (学校名) VALUES(?)";
                }
                OleDbCmd = new OleDbCommand(str, Conn);
                OleDbCmd.Parameters.AddWithValue("?", schname);
                OleDbCmd.ExecuteNonQuery();
                // The connection is closed before the lookup, which opens its own. The ID returned
                // is whatever sub_school_get finds for the name: 0 if the name is "ALL", and
                // possibly an older row's ID if the name was already present.
                Conn.Close();
                //登録した学校の番号を取得する
                rt_value = sub_school_get(schname);
            }
            catch (Exception e)
            {
                Conn.Close();
                return 0;
            }
            return rt_value;
        }
        //
        // ■学校名の修正
        //
        public int sub_school_update(string schname, string new_schname)
        {
            string str;
            int rt_value = 0;

            OleDbCommand OleDbCmd;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                // Resolves the current name to its ID first; an unknown old name returns 0 and
                // changes nothing.
                rt_value = sub_school_get(schname);
                if (rt_value != 0)
                {
                    Conn.Open();
                    // An empty new name is refused and returns 0, leaving the old name in place.
                    if (new_schname == "")
                    {
                        Conn.Close();
                        return 0;
                    }
                    else
                    {
                        // The ID comes from the lookup as an integer, so only the new name needs a
                        // parameter.
                        str = "UPDATE sth_school SET 学校名=? WHERE ID=" + rt_value;
                    }
                    OleDbCmd = new OleDbCommand(str, Conn);
                    OleDbCmd.Parameters.AddWithValue("?", new_schname);
                    OleDbCmd.ExecuteNonQuery();

                    Conn.Close();
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Conn.Close();
                return 0;
            }
            // On success this returns the school's ID, not a count of changed rows.
            return rt_value;
        }
        //
        // ■学校番号htneの削除
        //
        public int sub_school_delete(int sno)
        {
            string nm = "sth_school";
            int rt_value = 0;
            string str;

            //削除件数
            rt_value = sub_school_cnt(sno);
            // The count of rows to be deleted is taken first and returned on success; 0 rows means
            // nothing is executed.
            if (rt_value != 0)
            {
                OleDbCommand OleDbCmd;
                OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                    ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

                try
                {
                    Conn.Open();
                    // sno 0 deletes every row of sth_school; any other value deletes just the row
                    // with that ID.
                    if (sno == 0)
                    {
                        str = "DELETE FROM " + nm;
                    }
                    else
                    {
                        str = "DELETE FROM " + nm + " WHERE ID=" + sno;
                    }
                    OleDbCmd = new OleDbCommand(str, Conn);
                    OleDbCmd.ExecuteNonQuery();
                    Conn.Close();
                }
                catch (Exception e)
                {
                    Conn.Close();
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            // Returns the count taken before the delete, or 0 if that count or the delete failed.
            return rt_value;
        }

        //
        // ■テーブル件数のカウント
        //
        // 戻り値、指定テーブルの件数
        public int sub_student_cnt()
        {
            string nm = "sth_student";
            string str;
            int rt_value = 0;

            OleDbDataAdapter da;
            DataSet ds = new DataSet(nm);
            DataTable dtb;
            OleDbConnection Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                // The count is taken by loading every row into a DataSet and counting them, so the
                // cost grows with the table size.
                str = "SELECT * FROM " + nm;
                da = new OleDbDataAdapter(str, Conn);
                // Fill opens the closed connection itself and closes it again afterwards, so no
                // explicit Open or Close is needed here.
                da.Fill(ds, nm);
                dtb = ds.Tables[nm];
                rt_value = dtb.Rows.Count;
            }
            catch (Exception e)
            {
                return 0;
            }
            return rt_value;
        }
        //
        // ■テーブル件数のカウント
        //     条件付
        // Rrturn値←テーブル件数

        public int sub_student_cnt2(int sno, int nendo, int nen, string cls, string nm, DateTime b)
        {
            string nm0 = "sth_student";
            string s_key = b.ToString("yyyy/MM/dd");
            string t_key = b.ToString("#yyyy/MM/dd#");

            string now_date = DateTime.Today.ToString("yyyy/MM/dd");

            string str;
            List<string> prm = new List<string>();
            int rt_value = 0;

            OleDbDataAdapter da;
            DataSet ds = new DataSet(nm0);
            DataTable dtb;
            OleDbConnection Conn;
            Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {

                int cnt1;
                cnt1 = 0;

                // Builds the same filter as sub_student_get and sub_student_delete. For example,
                // sno 3, nendo 0, nen 2, cls "", nm "", and b on today's date give "SELECT * FROM
                // sth_student WHERE 学校番号=3 AND 学年=2".
                str = "SELECT * FROM sth_student";

                if (sno != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    str += "学校番号=" + sno;
                    cnt1++;
                }
                if (nendo != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "担当年度=" + nendo;
                    cnt1++;
                }
                if (nen != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "学年=" + nen;
                    cnt1++;
                }
                if (cls != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "クラス=?";
                    prm.Add(cls);
                    cnt1++;
                }
                if (nm != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "氏名=?";
                    prm.Add(nm);
                    cnt1++;
                }
                if (s_key != now_date)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "生年月日=" + t_key;
                    cnt1++;
                }
                da = new OleDbDataAdapter(str, Conn);
                foreach (string p in prm)
                {
                    // Parameters go on the adapter's select command in prm order, matching the
                    // order of the ? placeholders.
                    da.SelectCommand.Parameters.AddWithValue("?", p);
                }
                da.Fill(ds, nm0);
                dtb = ds.Tables[nm0];

                // The result is the number of matching rows, or 0 on any error.
                rt_value = dtb.Rows.Count;
            }
            catch (Exception e)
            {
                return 0;
            }
            return rt_value;
        }
        /// <summary>
        /// Same filter as the six-argument overload, plus one extra condition chosen by kind.
        /// </summary>
        public int sub_student_cnt2(int sno, int nendo, int nen, string cls, string nm, DateTime b, int kind, string keyword)
        {
            string nm0 = "sth_student";
            string s_key = b.ToString("yyyy/MM/dd");
            string t_key = b.ToString("#yyyy/MM/dd#");

            string now_date = DateTime.Today.ToString("yyyy/MM/dd");

            string str;
            List<string> prm = new List<string>();
            int rt_value = 0;

            OleDbDataAdapter da;
            DataSet ds = new DataSet(nm0);
            DataTable dtb;
            OleDbConnection Conn;
            Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {

                int cnt1;
                cnt1 = 0;

                str = "SELECT * FROM sth_student";

                if (sno != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    str += "学校番号=" + sno;
                    cnt1++;
                }
                if (nendo != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "担当年度=" + nendo;
                    cnt1++;
                }
                if (nen != 0)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "学年=" + nen;
                    cnt1++;
                }
                if (cls != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "クラス=?";
                    prm.Add(cls);
                    cnt1++;
                }
                if (nm != "")
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "氏名=?";
                    prm.Add(nm);
                    cnt1++;
                }
                if (s_key != now_date)
                {
                    if (cnt1 == 0)
                    {
                        str += " WHERE ";
                    }
                    else
                    {
                        str += " AND ";
                    }
                    str += "生年月日=" + t_key;
                    cnt1++;
                }

                // Only kind 1 adds a condition, and only when keyword is nonempty. Any other kind,
                // or an empty keyword, makes this overload count the same rows as the six-argument
                // one.
                switch (kind)
                {
                    case 1:   //同窓会
                        if (keyword != "")
                        {
                            if (cnt1 == 0)
                            {
                                str += " WHERE ";
                            }
                            else
                            {
                                str += " AND ";
                            }
                            // The keyword must equal the 同窓会出欠 value exactly. Its parameter is
                            // added last, after any class and name values, matching its place in
                            // the query text.
                            str += "同窓会出欠=?";
                            prm.Add(keyword);
                            cnt1++;
                        }
                        break;
                }

                da = new OleDbDataAdapter(str, Conn);
                foreach (string p in prm)
                {
                    da.SelectCommand.Parameters.AddWithValue("?", p);
                }
                da.Fill(ds, nm0);
                dtb = ds.Tables[nm0];

                rt_value = dtb.Rows.Count;
            }
            catch (Exception e)
            {
                return 0;
            }
            return rt_value;
        }
        //
        // ■テーブル件数のカウント(学校テーブル)
        //
        // 戻り値、指定テーブルの件数
        public int sub_school_cnt(int sno)
        {
            string nm = "sth_school";
            string str;
            int rt_value = 0;

            OleDbDataAdapter da;
            DataSet ds = new DataSet(nm);
            DataTable dtb;
            OleDbConnection Conn;
            Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0" +
                ";Data Source=" + SB_main.UG_DB + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;");

            try
            {
                // sno 0 counts every school; any other value counts the rows with that ID, which
                // is 1 when it exists and 0 when it does not.
                if (sno == 0)
                {
                    str = "SELECT * FROM " + nm;
                }
                else
                {
                    str = "SELECT * FROM " + nm + " WHERE ID=" + sno;
                }
                da = new OleDbDataAdapter(str, Conn);
                // As in sub_student_cnt, Fill opens and closes the connection itself.
                da.Fill(ds, nm);
                dtb = ds.Tables[nm];

                rt_value = dtb.Rows.Count;
            }
            catch (Exception e)
            {
                return 0;
            }
            return rt_value;
        }
    }
}
