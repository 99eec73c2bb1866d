-- Schema of the supplier tickets and suppliers; it can be loaded again on a database that has it.
CREATE TABLE IF NOT EXISTS "Status" (
    "IdStatus" integer PRIMARY KEY,
    "Name" text NOT NULL
);

CREATE TABLE IF NOT EXISTS "Priority" (
    "IdPriority" integer PRIMARY KEY,
    "Name" text NOT NULL
);

CREATE TABLE IF NOT EXISTS "Ticket" (
    "IdTicket" bigserial PRIMARY KEY,
    "IdUser" text NOT NULL,
    "IdStatus" integer NOT NULL REFERENCES "Status",
    "IdPriority" integer NOT NULL REFERENCES "Priority",
    "SupplierRut" text NOT NULL,
    "IdCompany" integer NOT NULL,
    "CreatedAt" timestamp NOT NULL
);

CREATE TABLE IF NOT EXISTS "DocumentTicket" (
    "IdDocumentTicket" bigserial PRIMARY KEY,
    "IdTicket" bigint NOT NULL REFERENCES "Ticket" ON DELETE CASCADE,
    "IdDocumentType" integer NOT NULL,
    "DocumentNumber" text NOT NULL
);

CREATE TABLE IF NOT EXISTS "Attachment" (
    "IdAttachment" bigserial PRIMARY KEY,
    "IdTicket" bigint NOT NULL REFERENCES "Ticket" ON DELETE CASCADE,
    "FileName" text NOT NULL,
    "Content" bytea,
    "CreatedAt" timestamp NOT NULL
);

CREATE TABLE IF NOT EXISTS "Tracking" (
    "IdTracking" bigserial PRIMARY KEY,
    "IdTicket" bigint NOT NULL REFERENCES "Ticket" ON DELETE CASCADE,
    "IdStatus" integer NOT NULL REFERENCES "Status",
    "IdUser" text,
    "Message" text,
    "CreatedAt" timestamp NOT NULL
);

CREATE TABLE IF NOT EXISTS "Supplier" (
    "IdSupplier" text PRIMARY KEY,
    "Name" text NOT NULL,
    "IdCompanySize" integer,
    "IdNacionality" integer,
    "IdPersonality" integer,
    "IdCompany" integer,
    "IdStatus" integer NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS "UserSupplier" (
    "IdUser" text NOT NULL,
    "IdSupplier" text NOT NULL REFERENCES "Supplier",
    PRIMARY KEY ("IdUser", "IdSupplier")
);

-- Written by the Container stand-in (stubs/Container.cs) for each field it changes.
CREATE TABLE IF NOT EXISTS "ContainerLog" (
    "IdContainerLog" bigserial PRIMARY KEY,
    "ContainerCodeName" text NOT NULL,
    "FieldName" text NOT NULL,
    "ToValue" text,
    "IdEntity" text NOT NULL,
    "IdUserUpdate" text,
    "Comments" text,
    "IdDestinations" integer,
    "CreatedAt" timestamp NOT NULL DEFAULT now()
);

-- Enum.Status codes but 0 (Desconocido), named as in the enum.
INSERT INTO "Status" VALUES (1, 'Nuevo'), (2, 'Pregunta'), (3, 'Respondido'), (4, 'Cerrado'), (5, 'Anulado'),
    (6, 'Finalizado'), (-1, 'Eliminado'), (-2, 'Modificado') ON CONFLICT DO NOTHING;

INSERT INTO "Priority" VALUES (1, 'Baja'), (2, 'Media'), (3, 'Alta') ON CONFLICT DO NOTHING;
