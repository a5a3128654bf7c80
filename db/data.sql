-- The firm's own accounts, which every screen needs and no screen enters: one bank account and one
-- cash account in BGN. Loaded only into empty tables; edit the values to the firm's own before the
-- first start (or change the rows later with UPDATE).
INSERT INTO BankChecks (CheckName, OwnerName, BankName, IBAN, BIC, City)
SELECT 'Разплащателна сметка', 'Фирма ООД', 'Примерна банка АД', 'BG80BNBG96611020345678', 'BNBGBGSF', 'София'
WHERE NOT EXISTS (SELECT 1 FROM BankChecks);

INSERT INTO CashChecks (CheckName, KeyName)
SELECT 'Каса в лева', 'BGN'
WHERE NOT EXISTS (SELECT 1 FROM CashChecks);
