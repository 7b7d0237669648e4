-- The table that SlackMessageRepository reads and writes; run it on the KoboDictionary database.
-- ts is kept as text, as the channel history gives it.
CREATE TABLE [dbo].[tbl_slack_message] (
    [client_msg_id] NVARCHAR(64) NULL,
    [team] NVARCHAR(64) NOT NULL,
    [ts] VARCHAR(32) NOT NULL,
    [user] NVARCHAR(64) NULL,
    [text] NVARCHAR(MAX) NULL,
    [type] NVARCHAR(32) NULL
);
