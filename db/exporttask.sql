-- Database side of the export-task client. PostgreSQL stands in for the database server that the
-- client was written for: each "server operation object" is a function of the same (quoted) name
-- that takes the client's DataSet as jsonb ({"Table": [{"Column": value, ...}, ...]}) and returns
-- its result in the same shape. A refusal is RAISE EXCEPTION. Column names equal the control names.
-- Loading this file again drops and rebuilds everything.
SET client_min_messages = warning;
DROP SCHEMA IF EXISTS public CASCADE;
CREATE SCHEMA public;

CREATE TABLE "Company" ("CompanyID" int PRIMARY KEY, "CompanyName" varchar(60) NOT NULL);
CREATE TABLE "Operator" ("UserCode" varchar(20) PRIMARY KEY, "UserName" varchar(40) NOT NULL);
CREATE TABLE "OperatorRight" ("UserCode" varchar(20) REFERENCES "Operator" ON DELETE CASCADE, "RightCode" varchar(40), PRIMARY KEY ("UserCode", "RightCode"));
CREATE TABLE "BillNumber" ("CompanyID" int, "NumberCode" varchar(20), "YearMonth" char(6), "LastNo" int NOT NULL, PRIMARY KEY ("CompanyID", "NumberCode", "YearMonth"));
CREATE SEQUENCE "BillID";

-- One row an input or grid column of a screen (StylesCode); GridName is null for header inputs.
-- Kind: text, date, number, money (a number that is totalled), combo, check, hidden.
-- DefaultValue: a literal or @Today, @Now, @UserCode, @UserName. ItemList: "A;B" or a SELECT.
CREATE TABLE "InputStyle" (
	"StylesCode" varchar(40), "ControlName" varchar(40), "GridName" varchar(40), "Caption" varchar(40) NOT NULL,
	"Kind" varchar(10) NOT NULL, "DefaultValue" varchar(40), "ItemList" text, "ReadOnly" boolean NOT NULL,
	"Required" boolean NOT NULL, "OrderNo" int NOT NULL, PRIMARY KEY ("StylesCode", "ControlName"));

CREATE TABLE "ExportTask" (
	"ExportTaskMainID" bigint PRIMARY KEY, "ExportTaskCode" varchar(30) NOT NULL, "BillDate" date NOT NULL,
	"QueryKjYear" int, "QueryPeriod" int, "CompanyID" int NOT NULL REFERENCES "Company", "FormInvoiceCode" varchar(30),
	"CusCode" varchar(30) NOT NULL, "ContractCode" varchar(30), "CreditMainID" bigint NOT NULL DEFAULT 0,
	"OriginalCreditCode" varchar(30), "PayFeeType" varchar(10), "ForeignCurrCode" varchar(10), "StandardFlag" int NOT NULL DEFAULT 0,
	"AccRate" numeric(12,6), "BoatThing" varchar(60), "BoatDate" date, "ToPortCode" varchar(30), "PriceTermCode" varchar(20),
	"XtCode" varchar(30), "BJFlag" int, "Remark" varchar(200), "Maker" varchar(20), "MakeDate" timestamp(0),
	"Checker" varchar(20), "CheckDate" timestamp(0), "CancelCode" varchar(30), "CancelDate" date, "PayDate" date,
	"OverDate" date, "YJDate" date, "SJDate" date, "CdDate" date, "DrawBackCode" varchar(30),
	UNIQUE ("CompanyID", "ExportTaskCode"));
CREATE TABLE "ExportTaskLine" (
	"ExportTaskMainID" bigint REFERENCES "ExportTask" ON DELETE CASCADE, "LineNo" int, "GoodsCode" varchar(30), "GoodsName" varchar(60),
	"Quantity" numeric(16,2), "TaxUnitPrice" numeric(16,4), "WholeMoney" numeric(16,2), "TaxUnitPriceCap" numeric(16,4),
	"WholeMoneyCap" numeric(16,2), PRIMARY KEY ("ExportTaskMainID", "LineNo"));

-- Export contracts and letters of credit are filled by another module; the quote only reads them.
CREATE TABLE "ExportContract" (
	"ContractCode" varchar(30) PRIMARY KEY, "CompanyID" int NOT NULL REFERENCES "Company", "CusCode" varchar(30),
	"ForeignCurrCode" varchar(10), "StandardFlag" int NOT NULL DEFAULT 0, "AccRate" numeric(12,6));
CREATE TABLE "ExportContractLine" (
	"ContractCode" varchar(30) REFERENCES "ExportContract" ON DELETE CASCADE, "LineNo" int, "GoodsCode" varchar(30),
	"GoodsName" varchar(60), "Quantity" numeric(16,2), "TaxUnitPrice" numeric(16,4), "WholeMoney" numeric(16,2),
	PRIMARY KEY ("ContractCode", "LineNo"));
CREATE TABLE "ExportCredit" (
	"CreditMainID" bigint PRIMARY KEY, "OriginalCreditCode" varchar(30) NOT NULL, "CompanyID" int NOT NULL REFERENCES "Company",
	"CusCode" varchar(30), "ForeignCurrCode" varchar(10), "StandardFlag" int NOT NULL DEFAULT 0, "AccRate" numeric(12,6));
CREATE TABLE "ExportCreditLine" (
	"CreditMainID" bigint REFERENCES "ExportCredit" ON DELETE CASCADE, "LineNo" int, "GoodsCode" varchar(30),
	"GoodsName" varchar(60), "Quantity" numeric(16,2), "TaxUnitPrice" numeric(16,4), "WholeMoney" numeric(16,2),
	PRIMARY KEY ("CreditMainID", "LineNo"));

INSERT INTO "Company" VALUES (1, '本公司');
INSERT INTO "Operator" VALUES ('admin', '系统管理员');
INSERT INTO "OperatorRight" SELECT 'admin', r FROM unnest(ARRAY['Ft_ExportTask_Edit', 'Ft_ExportTask_Check', 'Ft_ExportTask_SjDate',
	'Ft_ExportTask_YjDate', 'Ft_ExportTask_CdDate', 'Ft_ExportTask_HxDate', 'Ft_ExportTask_YfDate', 'Ft_ExportTask_JhDate', 'Ft_ExportTask_Hw']) r;

INSERT INTO "InputStyle" ("StylesCode", "ControlName", "GridName", "Caption", "Kind", "DefaultValue", "ItemList", "ReadOnly", "Required", "OrderNo") VALUES
('Ft_ExportTaskList', 'ExportTaskMainID', NULL, 'ID', 'hidden', NULL, NULL, true, false, 1),
('Ft_ExportTaskList', 'ExportTaskCode', NULL, '任务编号', 'text', NULL, NULL, true, false, 2),
('Ft_ExportTaskList', 'BillDate', NULL, '日期', 'date', NULL, NULL, true, false, 3),
('Ft_ExportTaskList', 'CompanyName', NULL, '公司', 'text', NULL, NULL, true, false, 4),
('Ft_ExportTaskList', 'CusCode', NULL, '客户', 'text', NULL, NULL, true, false, 5),
('Ft_ExportTaskList', 'ContractCode', NULL, '合同号', 'text', NULL, NULL, true, false, 6),
('Ft_ExportTaskList', 'ForeignCurrCode', NULL, '币种', 'text', NULL, NULL, true, false, 7),
('Ft_ExportTaskList', 'WholeMoney', NULL, '金额', 'money', NULL, NULL, true, false, 8),
('Ft_ExportTaskList', 'MakerName', NULL, '制单人', 'text', NULL, NULL, true, false, 9),
('Ft_ExportTaskList', 'CheckerName', NULL, '审核人', 'text', NULL, NULL, true, false, 10),
('Ft_ExportTaskQc', 'ExportTaskCode', NULL, '任务编号', 'text', NULL, NULL, false, false, 1),
('Ft_ExportTaskQc', 'CusCode', NULL, '客户', 'text', NULL, NULL, false, false, 2),
('Ft_ExportTaskQc', 'ContractCode', NULL, '合同号', 'text', NULL, NULL, false, false, 3),
('Ft_ExportTaskQc', 'BillDateFrom', NULL, '日期从', 'date', NULL, NULL, false, false, 4),
('Ft_ExportTaskQc', 'BillDateTo', NULL, '日期到', 'date', NULL, NULL, false, false, 5),
('Ft_ExportTaskBill', 'ExportTaskMainID', NULL, 'ID', 'hidden', NULL, NULL, true, false, 1),
('Ft_ExportTaskBill', 'ExportTaskCode', NULL, '任务编号', 'text', NULL, NULL, true, false, 2),
('Ft_ExportTaskBill', 'BillDate', NULL, '日期', 'date', '@Today', NULL, false, true, 3),
('Ft_ExportTaskBill', 'QueryKjYear', NULL, '会计年度', 'number', NULL, NULL, true, false, 4),
('Ft_ExportTaskBill', 'QueryPeriod', NULL, '会计期间', 'number', NULL, NULL, true, false, 5),
('Ft_ExportTaskBill', 'CompanyID', NULL, '公司', 'combo', '1', 'SELECT "CompanyID"::text, "CompanyName" FROM "Company" ORDER BY 1', false, true, 6),
('Ft_ExportTaskBill', 'FormInvoiceCode', NULL, '形式发票号', 'text', NULL, NULL, false, false, 7),
('Ft_ExportTaskBill', 'CusCode', NULL, '客户', 'text', NULL, NULL, false, true, 8),
('Ft_ExportTaskBill', 'ContractCode', NULL, '合同号', 'text', NULL, NULL, false, false, 9),
('Ft_ExportTaskBill', 'CreditMainID', NULL, '信用证ID', 'hidden', '0', NULL, true, false, 10),
('Ft_ExportTaskBill', 'PayFeeType', NULL, '付款方式', 'combo', 'T/T', 'T/T;L/C;D/P;D/A', false, false, 11),
('Ft_ExportTaskBill', 'OriginalCreditCode', NULL, '原信用证号', 'text', NULL, NULL, true, false, 12),
('Ft_ExportTaskBill', 'ForeignCurrCode', NULL, '币种', 'text', NULL, NULL, false, true, 13),
('Ft_ExportTaskBill', 'StandardFlag', NULL, '本位币', 'hidden', '0', NULL, true, false, 14),
('Ft_ExportTaskBill', 'AccRate', NULL, '汇率', 'number', NULL, NULL, false, true, 15),
('Ft_ExportTaskBill', 'BoatThing', NULL, '船名航次', 'text', NULL, NULL, false, false, 16),
('Ft_ExportTaskBill', 'BoatDate', NULL, '船期', 'date', NULL, NULL, false, false, 17),
('Ft_ExportTaskBill', 'ToPortCode', NULL, '目的港', 'text', NULL, NULL, false, false, 18),
('Ft_ExportTaskBill', 'PriceTermCode', NULL, '价格条款', 'text', NULL, NULL, false, false, 19),
('Ft_ExportTaskBill', 'XtCode', NULL, '箱型', 'text', NULL, NULL, false, false, 20),
('Ft_ExportTaskBill', 'BJFlag', NULL, '报检', 'check', '0', NULL, false, false, 21),
('Ft_ExportTaskBill', 'Remark', NULL, '备注', 'text', NULL, NULL, false, false, 22),
('Ft_ExportTaskBill', 'Maker', NULL, '制单人代码', 'hidden', '@UserCode', NULL, true, false, 23),
('Ft_ExportTaskBill', 'MakerName', NULL, '制单人', 'text', '@UserName', NULL, true, false, 24),
('Ft_ExportTaskBill', 'MakeDate', NULL, '制单日期', 'text', '@Now', NULL, true, false, 25),
('Ft_ExportTaskBill', 'Checker', NULL, '审核人代码', 'hidden', NULL, NULL, true, false, 26),
('Ft_ExportTaskBill', 'CheckerName', NULL, '审核人', 'text', NULL, NULL, true, false, 27),
('Ft_ExportTaskBill', 'CheckDate', NULL, '审核日期', 'text', NULL, NULL, true, false, 28),
('Ft_ExportTaskBill', 'CancelCode', NULL, '核销单号', 'text', NULL, NULL, true, false, 29),
('Ft_ExportTaskBill', 'CancelDate', NULL, '核销日期', 'date', NULL, NULL, true, false, 30),
('Ft_ExportTaskBill', 'PayDate', NULL, '议付日期', 'date', NULL, NULL, true, false, 31),
('Ft_ExportTaskBill', 'OverDate', NULL, '结汇日期', 'date', NULL, NULL, true, false, 32),
('Ft_ExportTaskBill', 'YJDate', NULL, '预计发货', 'date', NULL, NULL, true, false, 33),
('Ft_ExportTaskBill', 'SJDate', NULL, '实际发货', 'date', NULL, NULL, true, false, 34),
('Ft_ExportTaskBill', 'CdDate', NULL, '初定船期', 'date', NULL, NULL, true, false, 35),
('Ft_ExportTaskBill', 'DrawBackCode', NULL, '退税发票号', 'text', NULL, NULL, true, false, 36),
('Ft_ExportTaskBill', 'GoodsCode', 'Grid', '货物编码', 'text', NULL, NULL, false, false, 41),
('Ft_ExportTaskBill', 'GoodsName', 'Grid', '货物名称', 'text', NULL, NULL, false, false, 42),
('Ft_ExportTaskBill', 'Quantity', 'Grid', '数量', 'number', NULL, NULL, false, false, 43),
('Ft_ExportTaskBill', 'TaxUnitPrice', 'Grid', '单价', 'number', NULL, NULL, false, false, 44),
('Ft_ExportTaskBill', 'WholeMoney', 'Grid', '金额', 'money', NULL, NULL, false, false, 45),
('Ft_ExportTaskBill', 'TaxUnitPriceCap', 'Grid', '本币单价', 'number', NULL, NULL, true, false, 46),
('Ft_ExportTaskBill', 'WholeMoneyCap', 'Grid', '本币金额', 'money', NULL, NULL, true, false, 47),
('Ft_ExportTaskHX', 'CancelCode', NULL, '核销单号', 'text', NULL, NULL, false, true, 1),
('Ft_ExportTaskHX', 'CancelDate', NULL, '核销日期', 'date', NULL, NULL, false, true, 2),
('Ft_ExportTaskYF', 'PayDate', NULL, '议付日期', 'date', NULL, NULL, false, true, 1),
('Ft_ExportTaskJH', 'OverDate', NULL, '结汇日期', 'date', NULL, NULL, false, true, 1),
('Ft_ExportTaskYJ', 'YJDate', NULL, '预计发货日期', 'date', NULL, NULL, false, true, 1),
('Ft_ExportTaskSJ', 'SJDate', NULL, '实际发货日期', 'date', NULL, NULL, false, true, 1),
('Ft_ExportTaskCd', 'CdDate', NULL, '初定船期', 'date', NULL, NULL, false, true, 1),
('Ft_ExportTaskDrawBack', 'DrawBackCode', NULL, '退税发票号', 'text', NULL, NULL, false, true, 1),
('Ft_ExportReferContractDsc', 'ContractCode', NULL, '合同号', 'text', NULL, NULL, true, false, 1),
('Ft_ExportReferContractDsc', 'CompanyName', NULL, '公司', 'text', NULL, NULL, true, false, 2),
('Ft_ExportReferContractDsc', 'CusCode', NULL, '客户', 'text', NULL, NULL, true, false, 3),
('Ft_ExportReferContractDsc', 'ForeignCurrCode', NULL, '币种', 'text', NULL, NULL, true, false, 4),
('Ft_ExportReferContractDsc', 'WholeMoney', NULL, '金额', 'money', NULL, NULL, true, false, 5),
('Ft_ExportReferCreditDsc', 'CreditMainID', NULL, 'ID', 'hidden', NULL, NULL, true, false, 1),
('Ft_ExportReferCreditDsc', 'OriginalCreditCode', NULL, '信用证号', 'text', NULL, NULL, true, false, 2),
('Ft_ExportReferCreditDsc', 'CompanyName', NULL, '公司', 'text', NULL, NULL, true, false, 3),
('Ft_ExportReferCreditDsc', 'CusCode', NULL, '客户', 'text', NULL, NULL, true, false, 4),
('Ft_ExportReferCreditDsc', 'ForeignCurrCode', NULL, '币种', 'text', NULL, NULL, true, false, 5),
('Ft_ExportReferCreditDsc', 'WholeMoney', NULL, '金额', 'money', NULL, NULL, true, false, 6);

-- The Name/Value rows of the first table of p as one object, blank values as null.
CREATE FUNCTION ft_object(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT COALESCE(jsonb_object_agg(e->>'Name', NULLIF(e->>'Value', '')), '{}')
	FROM (SELECT value FROM jsonb_each(p) LIMIT 1) t, jsonb_array_elements(t.value) e $$;

-- The rows of the first table of p.
CREATE FUNCTION ft_rows(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT COALESCE((SELECT value FROM jsonb_each(p) LIMIT 1), '[]') $$;

CREATE FUNCTION "GetBillIdCode"(company int, numbercode text, billdate date, prefix text, preview boolean,
	OUT "BillID" bigint, OUT "BillCode" text) LANGUAGE plpgsql AS $$
DECLARE
	ym char(6) := to_char(billdate, 'YYYYMM');
	n int;
BEGIN
	IF preview THEN
		SELECT COALESCE(max("LastNo"), 0) + 1 INTO n FROM "BillNumber"
		WHERE "CompanyID" = company AND "NumberCode" = numbercode AND "YearMonth" = ym;
	ELSE
		INSERT INTO "BillNumber" VALUES (company, numbercode, ym, 1)
		ON CONFLICT ("CompanyID", "NumberCode", "YearMonth") DO UPDATE SET "LastNo" = "BillNumber"."LastNo" + 1
		RETURNING "LastNo" INTO n;
	END IF;
	"BillID" := nextval('"BillID"');
	"BillCode" := prefix || ym || lpad(n::text, 4, '0');
END $$;

CREATE FUNCTION "Ft_ExportTask_ConditionQuery"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('ReturnTable', COALESCE(jsonb_agg(r ORDER BY r."ExportTaskCode"), '[]'))
	FROM (SELECT t."ExportTaskMainID", t."ExportTaskCode", t."BillDate", c."CompanyName", t."CusCode", t."ContractCode",
			t."ForeignCurrCode", (SELECT sum(l."WholeMoney") FROM "ExportTaskLine" l WHERE l."ExportTaskMainID" = t."ExportTaskMainID") AS "WholeMoney",
			m."UserName" AS "MakerName", k."UserName" AS "CheckerName"
		FROM "ExportTask" t JOIN "Company" c ON c."CompanyID" = t."CompanyID"
		LEFT JOIN "Operator" m ON m."UserCode" = t."Maker" LEFT JOIN "Operator" k ON k."UserCode" = t."Checker", ft_object(p) q
		WHERE t."ExportTaskCode" LIKE '%' || COALESCE(q->>'ExportTaskCode', '') || '%'
		AND COALESCE(t."CusCode", '') LIKE '%' || COALESCE(q->>'CusCode', '') || '%'
		AND COALESCE(t."ContractCode", '') LIKE '%' || COALESCE(q->>'ContractCode', '') || '%'
		AND t."BillDate" >= COALESCE((q->>'BillDateFrom')::date, '-infinity')
		AND t."BillDate" <= COALESCE((q->>'BillDateTo')::date, 'infinity')) r $$;

-- One task: a row for each line, the header repeated (a task without lines gives one row).
CREATE FUNCTION "Ft_ExportTask_QueryOne"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('MainTable', COALESCE(jsonb_agg(to_jsonb(t) || jsonb_build_object('MakerName', m."UserName", 'CheckerName', k."UserName")
		|| COALESCE(to_jsonb(l) - 'ExportTaskMainID', '{}') ORDER BY l."LineNo"), '[]'))
	FROM "ExportTask" t LEFT JOIN "ExportTaskLine" l ON l."ExportTaskMainID" = t."ExportTaskMainID"
	LEFT JOIN "Operator" m ON m."UserCode" = t."Maker" LEFT JOIN "Operator" k ON k."UserCode" = t."Checker"
	WHERE t."ExportTaskMainID" = (ft_object(p)->>'ExportTaskMainID')::bigint $$;

-- Stores the task p carries: the header from its first row, a line from each row that has one.
-- The approval fields are kept as they were (none on a new task).
CREATE FUNCTION ft_store_task(p jsonb, newtask boolean) RETURNS jsonb LANGUAGE plpgsql AS $$
DECLARE
	h "ExportTask" := jsonb_populate_record(NULL::"ExportTask", ft_rows(p)->0);
	old "ExportTask";
BEGIN
	SELECT * INTO old FROM "ExportTask" WHERE "ExportTaskMainID" = h."ExportTaskMainID" FOR UPDATE;
	IF newtask AND FOUND THEN
		RAISE EXCEPTION '单据已存在！';
	ELSIF NOT newtask AND NOT FOUND THEN
		RAISE EXCEPTION '单据不存在！';
	END IF;
	h."Checker" := old."Checker";
	h."CheckDate" := old."CheckDate";
	DELETE FROM "ExportTask" WHERE "ExportTaskMainID" = h."ExportTaskMainID";
	INSERT INTO "ExportTask" SELECT h.*;
	INSERT INTO "ExportTaskLine" SELECT h."ExportTaskMainID", n, l."GoodsCode", l."GoodsName", l."Quantity", l."TaxUnitPrice",
			l."WholeMoney", l."TaxUnitPriceCap", l."WholeMoneyCap"
		FROM jsonb_array_elements(ft_rows(p)) WITH ORDINALITY e(j, n), jsonb_populate_record(NULL::"ExportTaskLine", e.j) l
		WHERE jsonb_strip_nulls(e.j) ?| ARRAY['GoodsCode', 'GoodsName', 'Quantity', 'TaxUnitPrice', 'WholeMoney'];
	RETURN '{}';
END $$;

CREATE FUNCTION "Ft_ExportTask_Insert"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_store_task(p, true) $$;
CREATE FUNCTION "Ft_ExportTask_Update"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_store_task(p, false) $$;

CREATE FUNCTION "Ft_ExportTask_Delete"(p jsonb) RETURNS jsonb LANGUAGE plpgsql AS $$
BEGIN
	DELETE FROM "ExportTask" WHERE "ExportTaskMainID" = (ft_object(p)->>'ExportTaskMainID')::bigint;
	IF NOT FOUND THEN
		RAISE EXCEPTION '单据不存在！';
	END IF;
	RETURN '{}';
END $$;

-- Sets the columns cols of the task ExportTaskMainID to the values in p's Name/Value rows
-- (null where p has none).
CREATE FUNCTION ft_set_task(p jsonb, VARIADIC cols text[]) RETURNS jsonb LANGUAGE plpgsql AS $$
DECLARE
	n int;
BEGIN
	EXECUTE format('UPDATE "ExportTask" t SET %s FROM jsonb_populate_record(NULL::"ExportTask", $1) r WHERE t."ExportTaskMainID" = r."ExportTaskMainID"',
		(SELECT string_agg(format('%I = r.%I', c, c), ', ') FROM unnest(cols) c)) USING ft_object(p);
	GET DIAGNOSTICS n = ROW_COUNT;
	IF n = 0 THEN
		RAISE EXCEPTION '单据不存在！';
	END IF;
	RETURN '{}';
END $$;

CREATE FUNCTION "Ft_ExportTask_Check"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'Checker', 'CheckDate') $$;
-- The condition carries no Checker or CheckDate, so both become null.
CREATE FUNCTION "Ft_ExportTask_AbandonCheck"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'Checker', 'CheckDate') $$;
CREATE FUNCTION "Ft_ExportTaskHX"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'CancelCode', 'CancelDate') $$;
CREATE FUNCTION "Ft_ExportTaskYF"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'PayDate') $$;
CREATE FUNCTION "Ft_ExportTaskJH"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'OverDate') $$;
CREATE FUNCTION "Ft_ExportTaskYJ"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'YJDate') $$;
CREATE FUNCTION "Ft_ExportTaskSJ"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'SJDate') $$;
CREATE FUNCTION "Ft_ExportTaskCd"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'CdDate') $$;
CREATE FUNCTION "Ft_ExportTaskDrawBack"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$ SELECT ft_set_task(p, 'DrawBackCode') $$;

-- Goods edit on an approved task: the header fields that it leaves editable; lines and approval stay.
CREATE FUNCTION "Ft_ExportTask_HWOperation"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT ft_set_task(jsonb_build_object('Condition', (SELECT jsonb_agg(jsonb_build_object('Name', k, 'Value', ft_rows(p)->0->>k))
		FROM unnest(ARRAY['ExportTaskMainID', 'ContractCode', 'PayFeeType', 'OriginalCreditCode']) k)),
		'ContractCode', 'PayFeeType', 'OriginalCreditCode') $$;

CREATE FUNCTION "Ft_ExportReferContract_Query"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('ReferTable', COALESCE(jsonb_agg(r ORDER BY r."ContractCode"), '[]'))
	FROM (SELECT h."ContractCode", c."CompanyName", h."CusCode", h."ForeignCurrCode",
			(SELECT sum(l."WholeMoney") FROM "ExportContractLine" l WHERE l."ContractCode" = h."ContractCode") AS "WholeMoney"
		FROM "ExportContract" h JOIN "Company" c ON c."CompanyID" = h."CompanyID") r $$;

CREATE FUNCTION "Ft_ExportReferContract_Select"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('SelectTable', COALESCE(jsonb_agg(to_jsonb(h) || to_jsonb(l) || jsonb_build_object(
			'TaxUnitPriceCap', round(l."TaxUnitPrice" * h."AccRate", 4), 'WholeMoneyCap', round(l."WholeMoney" * h."AccRate", 2)) ORDER BY l."LineNo"), '[]'))
	FROM "ExportContract" h JOIN "ExportContractLine" l ON l."ContractCode" = h."ContractCode"
	WHERE h."ContractCode" = ft_object(p)->>'ContractCode' $$;

CREATE FUNCTION "Ft_ExportReferCredit_Query"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('ReferTable', COALESCE(jsonb_agg(r ORDER BY r."OriginalCreditCode"), '[]'))
	FROM (SELECT h."CreditMainID", h."OriginalCreditCode", c."CompanyName", h."CusCode", h."ForeignCurrCode",
			(SELECT sum(l."WholeMoney") FROM "ExportCreditLine" l WHERE l."CreditMainID" = h."CreditMainID") AS "WholeMoney"
		FROM "ExportCredit" h JOIN "Company" c ON c."CompanyID" = h."CompanyID") r $$;

CREATE FUNCTION "Ft_ExportReferCredit_Select"(p jsonb) RETURNS jsonb LANGUAGE sql AS $$
	SELECT jsonb_build_object('SelectTable', COALESCE(jsonb_agg(to_jsonb(h) || to_jsonb(l) || jsonb_build_object('PayFeeType', 'L/C',
			'TaxUnitPriceCap', round(l."TaxUnitPrice" * h."AccRate", 4), 'WholeMoneyCap', round(l."WholeMoney" * h."AccRate", 2)) ORDER BY l."LineNo"), '[]'))
	FROM "ExportCredit" h JOIN "ExportCreditLine" l ON l."CreditMainID" = h."CreditMainID"
	WHERE h."CreditMainID" = (ft_object(p)->>'CreditMainID')::bigint $$;
