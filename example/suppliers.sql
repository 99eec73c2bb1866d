-- Suppliers for the example program; they come from outside the library, so setup-db.sh loads them.
INSERT INTO "Supplier" VALUES
    ('76111222-3', 'Ferreteria Los Andes', 1, 1, 2, 1, 3),
    ('77333444-5', 'Transportes del Sur', 2, 1, 2, 1, 1)
ON CONFLICT DO NOTHING;
