-- StudentBook's database: the two tables that DB_lib reads. Dates are yyyy-MM-dd text.
CREATE TABLE sth_school (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    学校名 TEXT
);

-- The 32 columns that sub_student_get reads, in STUDENT_TYPE's order, then 氏名 and 同窓会出欠.
CREATE TABLE sth_student (
    学校番号 INTEGER,
    担当年度 INTEGER,
    年次2 TEXT,
    学年 INTEGER,
    学年2 INTEGER,
    組1 TEXT,
    クラス TEXT,
    姓 TEXT,
    名 TEXT,
    生年月日 TEXT,
    性別 TEXT,
    郵便番号 TEXT,
    郵便番号1 TEXT,
    郵便番号2 TEXT,
    住所1 TEXT,
    住所2 TEXT,
    住所3 TEXT,
    TELNO TEXT,
    電話番号 TEXT,
    電話番号1 TEXT,
    電話番号2 TEXT,
    FAXNO TEXT,
    FAX番号 TEXT,
    FAX番号1 TEXT,
    FAX番号2 TEXT,
    メールアドレス TEXT,
    校長先生たより TEXT,
    住所登録日 TEXT,
    転入転出 TEXT,
    転出日 TEXT,
    転入日 TEXT,
    留年日 TEXT,
    氏名 TEXT,
    同窓会出欠 TEXT
);
