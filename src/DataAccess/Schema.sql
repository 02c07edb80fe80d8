-- The schema of the viewer's user management, applied to a database that has no tables yet.

-- Users (type 15) and groups (type 16) share one key space.
CREATE TABLE user_group (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	type INTEGER NOT NULL,
	name TEXT NOT NULL,
	domain TEXT NOT NULL DEFAULT '',
	password TEXT,
	user_type INTEGER NOT NULL DEFAULT 0,
	is_activated INTEGER NOT NULL DEFAULT 1,
	is_deleted INTEGER NOT NULL DEFAULT 0,
	is_admin INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE group_member (
	group_key INTEGER NOT NULL,
	user_key INTEGER NOT NULL,
	PRIMARY KEY (group_key, user_key)
);

CREATE TABLE user_preference (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	user_key INTEGER NOT NULL,
	config_name TEXT NOT NULL,
	config_value TEXT,
	UNIQUE (user_key, config_name)
);

CREATE TABLE acl_entry (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	object_key INTEGER NOT NULL,
	object_type INTEGER NOT NULL,
	user_key INTEGER NOT NULL,
	product_key INTEGER NOT NULL,
	privilege INTEGER NOT NULL,
	UNIQUE (object_key, object_type, user_key, product_key)
);

-- privilege_type is the name of the privilege enum: ViewerAdminPrivileges, ISIAdminPrivileges or VLMPrivileges.
CREATE TABLE admin_privilege (
	user_key INTEGER NOT NULL,
	product_key INTEGER NOT NULL,
	privilege_type TEXT NOT NULL,
	privilege INTEGER NOT NULL,
	PRIMARY KEY (user_key, product_key, privilege_type)
);

CREATE TABLE user_mapping (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	user_key INTEGER NOT NULL,
	dms TEXT NOT NULL,
	volume TEXT NOT NULL,
	mapped_user_name TEXT,
	encrypted_password TEXT
);

-- Written by the rest of the viewer; read here for the inheritance of access.
CREATE TABLE dossier (
	id INTEGER PRIMARY KEY,
	dossier_type TEXT NOT NULL,
	repository_key INTEGER NOT NULL DEFAULT 0,
	connection_key INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE audit_trail (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	action_type INTEGER NOT NULL,
	audit_date_time TEXT NOT NULL,
	description TEXT,
	object_type INTEGER NOT NULL,
	user_name TEXT,
	parameters TEXT
);

INSERT INTO user_group (type, name, is_admin) VALUES (16, 'Administrators', 1);
