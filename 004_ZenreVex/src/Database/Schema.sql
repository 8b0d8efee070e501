-- The program's database, version 1. Run once in one transaction on a new database.
CREATE TABLE hands (
    hand_id bigserial PRIMARY KEY,
    room int NOT NULL,
    hand_number text NOT NULL,
    date_played timestamp NOT NULL,
    hand_history text NOT NULL,
    is_built boolean NOT NULL DEFAULT false,
    UNIQUE (room, hand_number)
);

CREATE TABLE reports (
    report_id int PRIMARY KEY,
    header bytea NOT NULL,
    data bytea
);

CREATE TABLE db_info (
    version int NOT NULL,
    is_hand_history_consistent boolean NOT NULL DEFAULT true,
    is_players_pdi_consistent boolean NOT NULL DEFAULT true
);

INSERT INTO db_info (version) VALUES (1);
