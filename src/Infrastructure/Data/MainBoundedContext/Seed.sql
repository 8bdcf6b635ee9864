-- Reference rows that the jobs read and that no service here writes, loaded once when the schema is created.
-- Ids are fixed: 00000000-0000-0000-0000-0000000000nn by kind, and for a G/L account its account code in the last
-- digits (account 2010 is 00000000-0000-0000-0000-000000002010). README.md lists them.

INSERT INTO vfin_companies (id, createdby, createddate, description, iswithholdingtaxagent, enforcebanktobankreconciliationverification)
VALUES ('00000000-0000-0000-0000-000000000001', 'seed', localtimestamp, 'Sacco', false, false);

-- The branch's account numbers: 1 to 5, step 1 (next - first), all free (status 0).
INSERT INTO vfin_numberingseries (id, createdby, createddate, description, firstnumber, nextnumber, lastnumber, padding, islocked)
VALUES ('00000000-0000-0000-0000-000000000004', 'seed', localtimestamp, 'Head Office Accounts', 1, 2, 5, 0, false);

INSERT INTO vfin_numberingseriesentries (id, createdby, createddate, numberingseriesid, sequentialnumber, status) VALUES
('00000000-0000-0000-0000-000000000005', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000004', 1, 0),
('00000000-0000-0000-0000-000000000006', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000004', 2, 0),
('00000000-0000-0000-0000-000000000007', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000004', 3, 0),
('00000000-0000-0000-0000-000000000008', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000004', 4, 0),
('00000000-0000-0000-0000-000000000009', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000004', 5, 0);

INSERT INTO vfin_branches (id, createdby, createddate, code, description, numberingseriesid, companyid, islocked)
VALUES ('00000000-0000-0000-0000-000000000002', 'seed', localtimestamp, 1, 'Head Office', '00000000-0000-0000-0000-000000000004', '00000000-0000-0000-0000-000000000001', false);

-- The current posting period: this calendar year, active and open.
INSERT INTO vfin_postingperiods (id, createdby, createddate, description, duration_startdate, duration_enddate, isactive, isclosed, islocked)
VALUES ('00000000-0000-0000-0000-000000000003', 'seed', localtimestamp, 'FY ' || extract(year FROM localtimestamp), date_trunc('year', localtimestamp), date_trunc('year', localtimestamp) + interval '1 year' - interval '1 day', true, false, false);

-- Chart of accounts: posting leaves (category 1); account type 1 asset, 2 liability, 3 equity, 4 income, 5 expense.
INSERT INTO vfin_chartofaccounts (id, createdby, createddate, accounttype, accountcategory, accountcode, accountname, depth, islocked) VALUES
('00000000-0000-0000-0000-000000001010', 'seed', localtimestamp, 1, 1, 1010, 'Cash at Bank', 0, false),
('00000000-0000-0000-0000-000000001020', 'seed', localtimestamp, 1, 1, 1020, 'Teller Cash', 0, false),
('00000000-0000-0000-0000-000000001030', 'seed', localtimestamp, 1, 1, 1030, 'Treasury Cash', 0, false),
('00000000-0000-0000-0000-000000001100', 'seed', localtimestamp, 1, 1, 1100, 'Loans', 0, false),
('00000000-0000-0000-0000-000000001110', 'seed', localtimestamp, 1, 1, 1110, 'Loan Interest Receivable', 0, false),
('00000000-0000-0000-0000-000000001200', 'seed', localtimestamp, 1, 1, 1200, 'Property, Plant and Equipment', 0, false),
('00000000-0000-0000-0000-000000001210', 'seed', localtimestamp, 1, 1, 1210, 'Accumulated Depreciation', 0, false),
('00000000-0000-0000-0000-000000002010', 'seed', localtimestamp, 2, 1, 2010, 'Savings Deposits', 0, false),
('00000000-0000-0000-0000-000000002020', 'seed', localtimestamp, 2, 1, 2020, 'FOSA Settlement', 0, false),
('00000000-0000-0000-0000-000000002030', 'seed', localtimestamp, 2, 1, 2030, 'Bank Deposits Control', 0, false),
('00000000-0000-0000-0000-000000002040', 'seed', localtimestamp, 2, 1, 2040, 'Excise Duty Payable', 0, false),
('00000000-0000-0000-0000-000000002050', 'seed', localtimestamp, 2, 1, 2050, 'Savings Interest Payable', 0, false),
('00000000-0000-0000-0000-000000003010', 'seed', localtimestamp, 3, 1, 3010, 'Share Capital', 0, false),
('00000000-0000-0000-0000-000000004010', 'seed', localtimestamp, 4, 1, 4010, 'Loan Interest Income', 0, false),
('00000000-0000-0000-0000-000000004020', 'seed', localtimestamp, 4, 1, 4020, 'Loan Interest Charged', 0, false),
('00000000-0000-0000-0000-000000004030', 'seed', localtimestamp, 4, 1, 4030, 'Commission Income', 0, false),
('00000000-0000-0000-0000-000000004040', 'seed', localtimestamp, 4, 1, 4040, 'Teller Excess', 0, false),
('00000000-0000-0000-0000-000000004050', 'seed', localtimestamp, 4, 1, 4050, 'Gain or Loss on Disposal', 0, false),
('00000000-0000-0000-0000-000000005010', 'seed', localtimestamp, 5, 1, 5010, 'Teller Shortage', 0, false),
('00000000-0000-0000-0000-000000005020', 'seed', localtimestamp, 5, 1, 5020, 'Depreciation Expense', 0, false),
('00000000-0000-0000-0000-000000005030', 'seed', localtimestamp, 5, 1, 5030, 'Savings Interest Expense', 0, false);

-- Every system G/L account code that the posting code looks up.
INSERT INTO vfin_systemgeneralledgeraccountmappings (id, createdby, createddate, systemgeneralledgeraccountcode, chartofaccountid) VALUES
('00000000-0000-0000-0000-000000000011', 'seed', localtimestamp, 1, '00000000-0000-0000-0000-000000002020'),
('00000000-0000-0000-0000-000000000012', 'seed', localtimestamp, 2, '00000000-0000-0000-0000-000000002030');

-- Savings at 6% a year, its interest accrued to 2050 against 5030.
INSERT INTO vfin_savingsproducts (id, createdby, createddate, code, description, chartofaccountid, interestpayablechartofaccountid, interestexpensechartofaccountid, operatingbalance, minimumbalance, maximumbalance, annualpercentageyield, isdefault, permitmultiplecustomeraccounts, islocked)
VALUES ('00000000-0000-0000-0000-000000000021', 'seed', localtimestamp, 1, 'Savings', '00000000-0000-0000-0000-000000002010', '00000000-0000-0000-0000-000000002050', '00000000-0000-0000-0000-000000005030', 0, 0, 0, 6, true, false, false);

-- Share capital, paying a dividend of 10% a year.
INSERT INTO vfin_investmentproducts (id, createdby, createddate, code, description, chartofaccountid, minimumbalance, maximumbalance, annualpercentageyield, islocked, isrefundable)
VALUES ('00000000-0000-0000-0000-000000000022', 'seed', localtimestamp, 1, 'Share Capital', '00000000-0000-0000-0000-000000003010', 0, 0, 10, false, false);

-- A withdrawal settlement mode: consolidated in share capital, paid out to savings.
INSERT INTO vfin_withdrawalsettlementmodes (id, createdby, createddate, consolidationinvestmentproductid, savingsproductid, description, chargeunconsolidatedbalance, suppressnettingoff, isdefault, islocked)
VALUES ('00000000-0000-0000-0000-000000000024', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000022', '00000000-0000-0000-0000-000000000021', 'Internal Settlement', false, false, false, false);

-- A loan product: 12% a year on the reducing balance (mode 1), 12 monthly payments, a grace period of 1 month.
INSERT INTO vfin_loanproducts (id, createdby, createddate, code, description, chartofaccountid, interestreceivablechartofaccountid, interestreceivedchartofaccountid, interestchargedchartofaccountid,
    loaninterestannualpercentagerate, loaninterestcalculationmode, loanregistrationterminmonths, loanregistrationgraceperiod, loanregistrationminimuminterestamount, loanregistrationpaymentfrequencyperyear,
    loanregistrationrebasepaymentduedate, loanregistrationroundingtype, loanregistrationrejectifmemberhasbalance, loanregistrationinvestmentsmultiplier, loanregistrationloanproductsection,
    loanregistrationmaximumguarantees, loanregistrationmicrocredit, loanregistrationminimumguarantors, loanregistrationstandingordertrigger, enableinteractiveguarantoralert, islocked)
VALUES ('00000000-0000-0000-0000-000000000023', 'seed', localtimestamp, 1, 'Development Loan', '00000000-0000-0000-0000-000000001100', '00000000-0000-0000-0000-000000001110', '00000000-0000-0000-0000-000000004010', '00000000-0000-0000-0000-000000004020',
    12, 1, 12, 1, 0, 12, false, 0, false, 0, 0, 0, false, 0, 0, false, false);

-- A commission of a fixed 50.00 and a levy of 20%, each to one G/L account.
INSERT INTO vfin_commissions (id, createdby, createddate, description, chargetype, chargepercentage, chargefixedamount, maximumcharge, roundingtype, islocked)
VALUES ('00000000-0000-0000-0000-000000000031', 'seed', localtimestamp, 'Service Fee', 2, 0, 50, 0, 1, false);

INSERT INTO vfin_commissionsplits (id, createdby, createddate, commissionid, chartofaccountid, description, percentage)
VALUES ('00000000-0000-0000-0000-000000000032', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000031', '00000000-0000-0000-0000-000000004030', 'Service Fee', 100);

-- The commission is the loan product's service fee (known charge type 5, section 1)...
INSERT INTO vfin_loanproductcommissions (id, createdby, createddate, loanproductid, commissionid, knownchargetype, chargesection)
VALUES ('00000000-0000-0000-0000-000000000035', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000023', '00000000-0000-0000-0000-000000000031', 5, 1);

INSERT INTO vfin_levies (id, createdby, createddate, description, chargetype, chargepercentage, chargefixedamount, islocked)
VALUES ('00000000-0000-0000-0000-000000000033', 'seed', localtimestamp, 'Excise Duty', 1, 20, 0, false);

INSERT INTO vfin_levysplits (id, createdby, createddate, levyid, description, chartofaccountid, percentage)
VALUES ('00000000-0000-0000-0000-000000000034', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000033', 'Excise Duty', '00000000-0000-0000-0000-000000002040', 100);

-- A cashier, the treasury and a bank linkage on the branch.
INSERT INTO vfin_tellers (id, createdby, createddate, type, code, description, chartofaccountid, shortagechartofaccountid, excesschartofaccountid)
VALUES ('00000000-0000-0000-0000-000000000041', 'seed', localtimestamp, 1, 1, 'Teller 1', '00000000-0000-0000-0000-000000001020', '00000000-0000-0000-0000-000000005010', '00000000-0000-0000-0000-000000004040');

INSERT INTO vfin_treasuries (id, createdby, createddate, branchid, chartofaccountid, description)
VALUES ('00000000-0000-0000-0000-000000000042', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000002', '00000000-0000-0000-0000-000000001030', 'Head Office Treasury');

INSERT INTO vfin_banklinkages (id, createdby, createddate, branchid, chartofaccountid, description)
VALUES ('00000000-0000-0000-0000-000000000043', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000002', '00000000-0000-0000-0000-000000001010', 'Head Office Bank Account');

INSERT INTO vfin_designations (id, createdby, createddate, description)
VALUES ('00000000-0000-0000-0000-000000000051', 'seed', localtimestamp, 'Officer');

-- Annual leave, counted in working days and deducted from the balance.
INSERT INTO vfin_leavetypes (id, createdby, createddate, description, dayscategory, isdeductible)
VALUES ('00000000-0000-0000-0000-000000000052', 'seed', localtimestamp, 'Annual Leave', 0, true);

-- New Year's Day, which the leave jobs skip as they count working days.
INSERT INTO vfin_holidays (id, createdby, createddate, description, duration_startdate, duration_enddate)
VALUES ('00000000-0000-0000-0000-000000000056', 'seed', localtimestamp, 'New Year''s Day', date_trunc('year', localtimestamp), date_trunc('year', localtimestamp));

-- Computers, written off straight-line over five years.
INSERT INTO vfin_assettypes (id, createdby, createddate, description, chartofaccountid, accumulateddepreciationaccountid, depreciationexpenseaccountid, gainlossaccountid, depreciationmethod, usefullife, factor)
VALUES ('00000000-0000-0000-0000-000000000053', 'seed', localtimestamp, 'Computers', '00000000-0000-0000-0000-000000001200', '00000000-0000-0000-0000-000000001210', '00000000-0000-0000-0000-000000005020', '00000000-0000-0000-0000-000000004050', 1, 5, 0);

INSERT INTO vfin_debittypes (id, createdby, createddate, description, customeraccounttype_productcode, customeraccounttype_targetproductid, customeraccounttype_targetproductcode, customeraccounttype_linkingstatus)
VALUES ('00000000-0000-0000-0000-000000000054', 'seed', localtimestamp, 'Savings Deduction', 1, '00000000-0000-0000-0000-000000000021', 1, 0);

-- ...and the debit type's charge.
INSERT INTO vfin_debittypecommissions (id, createdby, createddate, debittypeid, commissionid)
VALUES ('00000000-0000-0000-0000-000000000036', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000054', '00000000-0000-0000-0000-000000000031');

INSERT INTO vfin_credittypes (id, createdby, createddate, description)
VALUES ('00000000-0000-0000-0000-000000000055', 'seed', localtimestamp, 'Salary');

-- One member with one savings account, for the per-customer rows that no service writes: a card, a delegate, a
-- director and a verified withdrawal notification.
INSERT INTO vfin_customers (id, createdby, createddate, branchid, membernumber, individual_type, individual_gender, individual_salutation, individual_firstname, individual_lastname,
    individual_nationality, individual_identitycardtype, individual_identitycardnumber, individual_maritalstatus, individual_educationlevel, individual_employmenttermsofservice, individual_disabilitytype,
    individual_retirementage, address_mobileline, registrationdate, recordstatus, membershipstatus, origin, monthlycontribution, istaxexempt, islocked, isguaranteeinglocked)
VALUES ('00000000-0000-0000-0000-000000000061', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000002', 1, 0, 0, 0, 'Jane', 'Member',
    0, 0, '10000001', 0, 0, 0, 0, 0, '0700000001', date_trunc('year', localtimestamp), 4, 1, 0, 0, false, false, false);

INSERT INTO vfin_customeraccounts (id, createdby, createddate, customerid, branchid, customeraccounttypeproductcode, customeraccounttypetargetproductid, customeraccounttypetargetproductcode, customeraccounttypesequencenumber, status, recordstatus, islocked)
VALUES ('00000000-0000-0000-0000-000000000062', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061', '00000000-0000-0000-0000-000000000002', 1, '00000000-0000-0000-0000-000000000021', 1, 1, 1, 4, false);

INSERT INTO vfin_alternatechannels (id, createdby, createddate, customeraccountid, type, cardnumber, validfrom, expires, dailylimit, overrideglobalconfigurationdailylimit, recordstatus, islocked)
VALUES ('00000000-0000-0000-0000-000000000063', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000062', 1, '5000000000000001', date_trunc('year', localtimestamp), date_trunc('year', localtimestamp) + interval '5 years', 10000, false, 4, false);

INSERT INTO vfin_delegates (id, createdby, createddate, customerid)
VALUES ('00000000-0000-0000-0000-000000000064', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061');

INSERT INTO vfin_directors (id, createdby, createddate, customerid)
VALUES ('00000000-0000-0000-0000-000000000065', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061');

INSERT INTO vfin_withdrawalnotifications (id, createdby, createddate, customerid, branchid, withdrawalsettlementmodeid, category, status, remarks, isbatched, batchnumber)
VALUES ('00000000-0000-0000-0000-000000000066', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061', '00000000-0000-0000-0000-000000000002', '00000000-0000-0000-0000-000000000024', 1, 2, 'Retirement', false, 0);

-- Jane Member in a micro-credit group (no table holds the groups; the group's id ends in 67).
INSERT INTO vfin_microcreditgroupmembers (id, createdby, createddate, microcreditgroupid, customerid, loancycle, remarks)
VALUES ('00000000-0000-0000-0000-000000000068', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000067', '00000000-0000-0000-0000-000000000061', 0, 'Member');

-- A laptop bought last year, so that this year's depreciation run takes it: straight line, 100,000 down to 10,000
-- over 5 years.
INSERT INTO vfin_itemregisters (id, createdby, createddate, itemtype, assettypeid, code, description, estimatedunitcost, sellingprice, reorderpoint, maximumorder, unitsperpack, unitnetweight, unitgrossweight, leaddays, economicorder, monthlydemand, islocked)
VALUES ('00000000-0000-0000-0000-000000000069', 'seed', date_trunc('year', localtimestamp) - interval '1 year', 1, '00000000-0000-0000-0000-000000000053', 'PPE-001', 'Laptop', 100000, 0, 0, 0, 0, 0, 0, 0, 0, 0, false);

INSERT INTO vfin_assets (id, createdby, createddate, itemregisterid, branchid, serialnumber, tagnumber, purchaseprice, openingbookvalue, usefullife, residualvalue, status, isflaggedfordisposal)
VALUES ('00000000-0000-0000-0000-000000000070', 'seed', date_trunc('year', localtimestamp) - interval '1 year', '00000000-0000-0000-0000-000000000069', '00000000-0000-0000-0000-000000000002', 'SN-001', 'TAG-001', 100000, 100000, 5, 10000, 1, false);

INSERT INTO vfin_brokerrequests (id, createdby, createddate, incomingplaintextpayload, outgoingplaintextpayload)
VALUES ('00000000-0000-0000-0000-000000000071', 'seed', localtimestamp, '{"PayloadType": 1}', '{"PayloadType": 2}');

-- A mobile-money pay bill (G/L 1040) and two payments into it from Jane Member, neither posted: 500.00, and her
-- registration deposit of 1,000.00.
INSERT INTO vfin_chartofaccounts (id, createdby, createddate, accounttype, accountcategory, accountcode, accountname, depth, islocked)
VALUES ('00000000-0000-0000-0000-000000001040', 'seed', localtimestamp, 1, 1, 1040, 'Mobile Money Collections', 0, false);

INSERT INTO vfin_mobiletobankterminals (id, createdby, createddate, chartofaccountid, description, businessshortcode, billrefnumberprefix, collectionaccountpadding, matchbypayrollnumbertype, matchbymsisdn, trackaggregateexcess, islocked)
VALUES ('00000000-0000-0000-0000-000000000072', 'seed', localtimestamp, '00000000-0000-0000-0000-000000001040', 'Pay Bill 600100', '600100', '', 0, false, false, false, false);

INSERT INTO vfin_mobiletobankrequests (id, createdby, createddate, mobiletobankterminalid, transid, transtime, transamount, businessshortcode, billrefnumber, msisdn, kycinfo, sendertype, status, remarks) VALUES
('00000000-0000-0000-0000-000000000073', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000072', 'SEED000073', localtimestamp, 500, '600100', '10000001', '254700000001', 'JANE MEMBER', 0, 0, 'Deposit'),
('00000000-0000-0000-0000-000000000074', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000072', 'SEED000074', localtimestamp, 1000, '600100', '10000001', '254700000001', 'JANE MEMBER', 0, 0, 'Registration deposit');

-- Her salary in the last two months: a closed credit batch each, each with one settled entry of 45,000.00 principal
-- and 5,000.00 interest on her savings account.
INSERT INTO vfin_creditbatches (id, createdby, createddate, branchid, reference, month, status) VALUES
('00000000-0000-0000-0000-000000000075', 'seed', localtimestamp - interval '1 month', '00000000-0000-0000-0000-000000000002', 'Salary', extract(month FROM localtimestamp - interval '1 month'), 3),
('00000000-0000-0000-0000-000000000076', 'seed', localtimestamp - interval '2 months', '00000000-0000-0000-0000-000000000002', 'Salary', extract(month FROM localtimestamp - interval '2 months'), 3);

INSERT INTO vfin_creditbatchentries (id, createdby, createddate, creditbatchid, customeraccountid, principal, interest, status) VALUES
('00000000-0000-0000-0000-000000000077', 'seed', localtimestamp - interval '1 month', '00000000-0000-0000-0000-000000000075', '00000000-0000-0000-0000-000000000062', 45000, 5000, 2),
('00000000-0000-0000-0000-000000000078', 'seed', localtimestamp - interval '2 months', '00000000-0000-0000-0000-000000000076', '00000000-0000-0000-0000-000000000062', 45000, 5000, 2);

-- An active fixed deposit of 100,000.00 on her savings account.
INSERT INTO vfin_fixeddeposits (id, createdby, createddate, customeraccountid, value, status, islocked)
VALUES ('00000000-0000-0000-0000-000000000079', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000062', 100000, 1, false);

-- Her pay slips of the last two (closed) salary periods, an income adjustment, a media row (a white 1x1 PNG), a title
-- deed that she may pledge as collateral (released), and conditional lending on the loan product.
INSERT INTO vfin_payslips (id, createdby, createddate, customerid, grosspay, netpay, salaryperiodstatus) VALUES
('00000000-0000-0000-0000-000000000080', 'seed', localtimestamp - interval '2 months', '00000000-0000-0000-0000-000000000061', 60000, 48000, 2),
('00000000-0000-0000-0000-000000000081', 'seed', localtimestamp - interval '1 month', '00000000-0000-0000-0000-000000000061', 60000, 50000, 2);

INSERT INTO vfin_incomeadjustments (id, createdby, createddate, description, type, islocked)
VALUES ('00000000-0000-0000-0000-000000000082', 'seed', localtimestamp, 'Monthly Charge', 1, false);

INSERT INTO vfin_medias (id, createdby, createddate, contenttype, content)
VALUES ('00000000-0000-0000-0000-000000000083', 'seed', localtimestamp, 'image/png', decode('89504e470d0a1a0a0000000d49484452000000010000000108000000003a7e9b550000000a49444154789c63f80f0001010100b138f6140000000049454e44ae426082', 'hex'));

INSERT INTO vfin_customerdocuments (id, createdby, createddate, customerid, description, collateralstatus)
VALUES ('00000000-0000-0000-0000-000000000084', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061', 'Title Deed', 2);

INSERT INTO vfin_conditionallendings (id, createdby, createddate, customerid, loanproductid, islocked)
VALUES ('00000000-0000-0000-0000-000000000085', 'seed', localtimestamp, '00000000-0000-0000-0000-000000000061', '00000000-0000-0000-0000-000000000023', false);
