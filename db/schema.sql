-- BankDocFirm database: the tables and the functions the program calls by name.
-- Function result columns are quoted: the program looks them up in mixed case.
-- Parameters are declared in the order the program adds them; dates come as short-date text (DateStyle ISO, MDY).

CREATE TABLE IF NOT EXISTS BankChecks (
	ID serial PRIMARY KEY,
	CheckName varchar(100),
	OwnerName varchar(100),
	BankName varchar(100),
	IBAN varchar(34),
	BIC varchar(11),
	City varchar(50)
);

CREATE TABLE IF NOT EXISTS CustomersChecks (
	ID serial PRIMARY KEY,
	CheckName varchar(100),
	OwnerName varchar(100),
	BankName varchar(100),
	IBAN varchar(34),
	BIC varchar(11),
	City varchar(50),
	Bulstat varchar(20),
	ZDDS varchar(20),
	MOL varchar(100),
	Addr varchar(200)
);

CREATE TABLE IF NOT EXISTS DocumentsJournal (
	ID serial PRIMARY KEY,
	TypeDoc smallint NOT NULL,
	IDBank int REFERENCES BankChecks,
	IDCustomer int REFERENCES CustomersChecks,
	TextDoc varchar(100),
	RemarkDoc varchar(100),
	SummaDoc float8 NOT NULL,
	PrintDateDoc boolean NOT NULL DEFAULT true,
	DateDoc date,
	DateInput timestamp,
	PersonName varchar(100),
	EGN varchar(10),
	LNN varchar(10),
	Bulstat varchar(20),
	KindCustomerPay varchar(20),
	KindBankPay varchar(20),
	PaySystem smallint,
	KindDoc varchar(10),
	DocNumber varchar(20),
	DocDate varchar(10),
	Period1 date,
	Period2 date
);

CREATE TABLE IF NOT EXISTS CashChecks (
	ID serial PRIMARY KEY,
	CheckName varchar(100),
	KeyName varchar(3),
	TurnDT float8 NOT NULL DEFAULT 0,
	TurnKT float8 NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS CashJournal (
	DocumentID serial PRIMARY KEY,
	CheckID int NOT NULL REFERENCES CashChecks,
	TypeOperation smallint NOT NULL,
	DocInOutNum int,
	DocumentDate date NOT NULL,
	SummaTurn float8 NOT NULL,
	RateValue float8 NOT NULL DEFAULT 1,
	PayerName varchar(100),
	FirmName varchar(100),
	Reason varchar(200)
);

CREATE OR REPLACE FUNCTION ListBankChecks()
RETURNS TABLE ("ID" int, "CheckName" varchar, "OwnerName" varchar, "BankName" varchar, "IBAN" varchar, "BIC" varchar, "City" varchar)
LANGUAGE sql STABLE AS $$
	SELECT ID, CheckName, OwnerName, BankName, IBAN, BIC, City FROM BankChecks ORDER BY ID
$$;

CREATE OR REPLACE FUNCTION AppendCustomerCheck(V_Check varchar, V_Owner varchar, V_Bank varchar, V_IBAN varchar, V_BIC varchar,
	V_City varchar, V_Bul varchar, V_ZDDS varchar, V_MOL varchar, V_Addr varchar)
RETURNS void LANGUAGE sql AS $$
	INSERT INTO CustomersChecks (CheckName, OwnerName, BankName, IBAN, BIC, City, Bulstat, ZDDS, MOL, Addr)
	VALUES (V_Check, V_Owner, V_Bank, V_IBAN, V_BIC, V_City, V_Bul, V_ZDDS, V_MOL, V_Addr)
$$;

-- The issued documents with their own account and their correspondent, as the document lists show them.
CREATE OR REPLACE VIEW DocumentsList AS
	SELECT d.ID AS "ID", d.TypeDoc AS "TypeDoc", d.IDBank AS "IDBank", d.IDCustomer AS "IDCustomer", d.TextDoc AS "TextDoc",
		d.RemarkDoc AS "RemarkDoc", d.SummaDoc AS "SummaDoc", d.PrintDateDoc AS "PrintDateDoc", d.DateDoc AS "DateDoc",
		d.DateInput AS "DateInput", d.PersonName AS "PersonName", d.EGN AS "EGN", d.LNN AS "LNN", d.Bulstat AS "Bulstat",
		d.KindCustomerPay AS "KindCustomerPay", d.KindBankPay AS "KindBankPay", d.PaySystem AS "PaySystem",
		d.KindDoc AS "KindDoc", d.DocNumber AS "DocNumber", d.DocDate AS "DocDate", d.Period1 AS "Period1", d.Period2 AS "Period2",
		b.CheckName AS "CheckName", b.OwnerName AS "OwnerName", b.BankName AS "BankName", b.IBAN AS "IBAN", b.BIC AS "BIC",
		b.City AS "City", c.CheckName AS "CorrCheckName", c.OwnerName AS "CorrOwnerName", c.BankName AS "CorrBankName",
		c.IBAN AS "CorrIBAN", c.BIC AS "CorrBIC", c.Bulstat AS "CorrBulstat"
	FROM DocumentsJournal d
	LEFT JOIN BankChecks b ON b.ID = d.IDBank
	LEFT JOIN CustomersChecks c ON c.ID = d.IDCustomer;

CREATE OR REPLACE FUNCTION ListDocumentsFromToDate(BeginDate varchar, EndDate varchar)
RETURNS SETOF DocumentsList LANGUAGE sql STABLE AS $$
	SELECT * FROM DocumentsList WHERE "DateDoc" BETWEEN BeginDate::date AND EndDate::date ORDER BY "DateDoc", "ID"
$$;

CREATE OR REPLACE FUNCTION ListDocumentsFromToDateCorr(BeginDate varchar, EndDate varchar, SID bigint)
RETURNS SETOF DocumentsList LANGUAGE sql STABLE AS $$
	SELECT * FROM ListDocumentsFromToDate(BeginDate, EndDate) WHERE "IDCustomer" = SID
$$;

CREATE OR REPLACE FUNCTION DeleteJournalDoc(V_ID bigint)
RETURNS void LANGUAGE sql AS $$
	DELETE FROM DocumentsJournal WHERE ID = V_ID
$$;

CREATE OR REPLACE FUNCTION ListCashChecks()
RETURNS TABLE ("ID" int, "CheckName" varchar, "KeyName" varchar)
LANGUAGE sql STABLE AS $$
	SELECT ID, CheckName, KeyName FROM CashChecks ORDER BY ID
$$;

CREATE OR REPLACE FUNCTION ListCashCheck(vID bigint)
RETURNS TABLE ("ID" int, "CheckName" varchar, "KeyName" varchar, "TurnDT" float8, "TurnKT" float8)
LANGUAGE sql STABLE AS $$
	SELECT ID, CheckName, KeyName, TurnDT, TurnKT FROM CashChecks WHERE ID = vID
$$;

-- The vouchers of every account in a period; TypeOperation 1 is cash in (ПКО), any other cash out (РКО).
CREATE OR REPLACE FUNCTION ListCashJournalAllFromToDate(BeginDate varchar, EndDate varchar)
RETURNS TABLE ("DocumentID" int, "TypeOperation" smallint, "KindOper" varchar, "DocInOutNum" int, "DocumentDate" date,
	"SummaDt" float8, "SummaKt" float8, "RateValue" float8, "PayerName" varchar, "Reason" varchar,
	"CheckID" int, "CheckName" varchar, "KeyName" varchar, "SummaTurn" float8, "FirmName" varchar)
LANGUAGE sql STABLE AS $$
	SELECT j.DocumentID, j.TypeOperation,
		CASE WHEN j.TypeOperation = 1 THEN 'ПКО' ELSE 'РКО' END::varchar,
		j.DocInOutNum, j.DocumentDate,
		CASE WHEN j.TypeOperation = 1 THEN j.SummaTurn ELSE 0 END,
		CASE WHEN j.TypeOperation = 1 THEN 0 ELSE j.SummaTurn END,
		j.RateValue, j.PayerName, j.Reason, j.CheckID, c.CheckName, c.KeyName, j.SummaTurn, j.FirmName
	FROM CashJournal j JOIN CashChecks c ON c.ID = j.CheckID
	WHERE j.DocumentDate BETWEEN BeginDate::date AND EndDate::date
	ORDER BY j.DocumentDate, j.DocumentID
$$;

CREATE OR REPLACE FUNCTION ListCashJournalFromToDate(vID bigint, BeginDate varchar, EndDate varchar)
RETURNS TABLE ("DocumentID" int, "TypeOperation" smallint, "KindOper" varchar, "DocInOutNum" int, "DocumentDate" date,
	"SummaDt" float8, "SummaKt" float8, "RateValue" float8, "PayerName" varchar, "Reason" varchar)
LANGUAGE sql STABLE AS $$
	SELECT "DocumentID", "TypeOperation", "KindOper", "DocInOutNum", "DocumentDate", "SummaDt", "SummaKt", "RateValue",
		"PayerName", "Reason"
	FROM ListCashJournalAllFromToDate(BeginDate, EndDate) WHERE "CheckID" = vID
$$;

-- Cash in and cash out of an account in a period; NULL sums when it has no vouchers there.
CREATE OR REPLACE FUNCTION ListSumCashJournalFromToDate(vID bigint, BeginDate varchar, EndDate varchar)
RETURNS TABLE ("SummaDt" float8, "SummaKt" float8)
LANGUAGE sql STABLE AS $$
	SELECT SUM(CASE WHEN TypeOperation = 1 THEN SummaTurn ELSE 0 END),
		SUM(CASE WHEN TypeOperation = 1 THEN 0 ELSE SummaTurn END)
	FROM CashJournal
	WHERE CheckID = vID AND DocumentDate BETWEEN BeginDate::date AND EndDate::date
$$;

CREATE OR REPLACE FUNCTION ListSumCashJournalFromDate(vID bigint, BeginDate varchar)
RETURNS TABLE ("SummaDt" float8, "SummaKt" float8)
LANGUAGE sql STABLE AS $$
	SELECT * FROM ListSumCashJournalFromToDate(vID, BeginDate, 'infinity')
$$;

-- CalcDownCheck takes a voucher's amount out of its account's all-time turnover, CalcUpCheck adds it.
CREATE OR REPLACE FUNCTION CalcDownCheck(V_ID bigint)
RETURNS void LANGUAGE sql AS $$
	UPDATE CashChecks c SET
		TurnDT = c.TurnDT - CASE WHEN j.TypeOperation = 1 THEN j.SummaTurn ELSE 0 END,
		TurnKT = c.TurnKT - CASE WHEN j.TypeOperation = 1 THEN 0 ELSE j.SummaTurn END
	FROM CashJournal j WHERE j.DocumentID = V_ID AND c.ID = j.CheckID
$$;

CREATE OR REPLACE FUNCTION CalcUpCheck(V_ID bigint)
RETURNS void LANGUAGE sql AS $$
	UPDATE CashChecks c SET
		TurnDT = c.TurnDT + CASE WHEN j.TypeOperation = 1 THEN j.SummaTurn ELSE 0 END,
		TurnKT = c.TurnKT + CASE WHEN j.TypeOperation = 1 THEN 0 ELSE j.SummaTurn END
	FROM CashJournal j WHERE j.DocumentID = V_ID AND c.ID = j.CheckID
$$;

CREATE OR REPLACE FUNCTION DeleteCashDoc(V_ID bigint)
RETURNS void LANGUAGE sql AS $$
	DELETE FROM CashJournal WHERE DocumentID = V_ID
$$;

CREATE OR REPLACE FUNCTION UpdateCashDoc(V_ID bigint, V_Num bigint, V_Date varchar, V_Summa float8, V_Rate float8,
	V_Payer varchar, V_Reason varchar)
RETURNS void LANGUAGE sql AS $$
	UPDATE CashJournal SET DocInOutNum = V_Num, DocumentDate = V_Date::date, SummaTurn = V_Summa, RateValue = V_Rate,
		PayerName = V_Payer, Reason = V_Reason
	WHERE DocumentID = V_ID
$$;
