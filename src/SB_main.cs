namespace StudentBook
{
    class SB_main
    {
        // データベースファイルのパス (DB_lib reads it on every call)
        public static string UG_DB;
    }
}
