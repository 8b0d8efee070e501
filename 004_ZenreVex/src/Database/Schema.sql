-- The program's database, version 1. Run once in one transaction on a new database.
CREATE TABLE hands (
    hand_id serial PRIMARY KEY,
    room int NOT NULL,
    hand_number text NOT NULL,
    date_played timestamp NOT NULL,
    hand_history text NOT NULL,
    is_built boolean NOT NULL DEFAULT false,
    UNIQUE (room, hand_number)
);

-- One row a player and room: the sums of the built hands, read back by PlayersRepository
-- (winnings, a protobuf PlayerWinningsSummary) and PlayersBaseStatsRepository (the counts).
CREATE TABLE players (
    nickname text NOT NULL,
    room int NOT NULL,
    winnings bytea NOT NULL,
    hands int NOT NULL,
    vpip_hands int NOT NULL,
    pfr_hands int NOT NULL,
    PRIMARY KEY (nickname, room)
);

-- One row a tournament: its TournamentInfo as JSON, from its hands and its summary.
CREATE TABLE tournaments (
    tournament_id bigint PRIMARY KEY,
    info text NOT NULL
);

-- One row a tournament summary (TournamentSummaryParseData in protobuf form); built once
-- counted into the tournament's info.
CREATE TABLE tournament_summaries (
    tournament_id bigint NOT NULL,
    room int NOT NULL,
    data bytea NOT NULL,
    is_built boolean NOT NULL DEFAULT false,
    PRIMARY KEY (tournament_id, room)
);

CREATE TABLE reports (
    report_id int PRIMARY KEY,
    header bytea NOT NULL,
    data bytea
);

-- One row a player and room: his statistics (PlayerStatisticsData in protobuf form).
CREATE TABLE player_statistics (
    nickname text NOT NULL,
    room int NOT NULL,
    data bytea NOT NULL,
    PRIMARY KEY (nickname, room)
);

CREATE TABLE db_info (
    version int NOT NULL,
    is_hand_history_consistent boolean NOT NULL DEFAULT true,
    is_players_pdi_consistent boolean NOT NULL DEFAULT true
);

INSERT INTO db_info (version) VALUES (1);
