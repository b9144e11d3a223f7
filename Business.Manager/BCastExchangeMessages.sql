-- Schema and sample rows of the BCastExchangeMessages database (PostgreSQL).
SET client_min_messages = warning;
DROP TABLE IF EXISTS OCDealerSettings, tbl_FIXRecoveryInstanceDetails, tbl_ConfigurationParameters,
	tbl_InstrumentMaster, tbl_BroadcastIntervalMapping CASCADE;

CREATE TABLE OCDealerSettings (OCDealerID integer NOT NULL);
INSERT INTO OCDealerSettings VALUES (7);

CREATE TABLE tbl_FIXRecoveryInstanceDetails (FIXGWId integer NOT NULL, RecoveryInstanceId integer NOT NULL);
INSERT INTO tbl_FIXRecoveryInstanceDetails VALUES (7, 2);

-- DataType: 0 string, 1 number, 2 boolean
CREATE TABLE tbl_ConfigurationParameters (ParameterId integer PRIMARY KEY, ParameterName varchar(64) NOT NULL,
	ParameterValue varchar(128) NOT NULL, DataType integer NOT NULL);
INSERT INTO tbl_ConfigurationParameters VALUES
	(107, 'TOP_GAINERS_PRICE_PERCENT_COUNT', '2', 1),
	(108, 'TOP_LOSERS_PRICE_PERCENT_COUNT', '2', 1),
	(109, 'TOP_GAINERS_VOLUME_COUNT', '3', 1),
	(110, 'TOP_GAINERS_VALUE_COUNT', '3', 1),
	(111, 'INSTRUMENT_BROADCAST_INTERVAL', 'stp_GetBroadcastIntervalMapping', 0),
	(113, 'INSTRUMENT_MASTER', 'stp_GetInstrumentMaster', 0),
	(115, 'MISIP', '127.0.0.1', 0),
	(116, 'MISPORT', '7013', 1),
	(117, 'MIS_ATTEMPT', '10', 1),
	(118, 'MIS_RECONNECT', 'false', 2);

CREATE TABLE tbl_InstrumentMaster (Token integer PRIMARY KEY, InstrumentNameId integer NOT NULL, BasePrice double precision NOT NULL);
INSERT INTO tbl_InstrumentMaster VALUES
	(1001, 1, 100), (1002, 1, 101), (1003, 1, 102), (1004, 1, 103), (2001, 2, 50), (2002, 2, 51), (2003, 2, 52);

CREATE TABLE tbl_BroadcastIntervalMapping (InstrumentNameId integer PRIMARY KEY, IntervalSeconds integer NOT NULL);
INSERT INTO tbl_BroadcastIntervalMapping VALUES (1, 2), (2, 3);

CREATE OR REPLACE FUNCTION stp_GetConfigurationParameters()
	RETURNS TABLE (ParameterId integer, ParameterName varchar, ParameterValue varchar, DataType integer)
	AS 'SELECT ParameterId, ParameterName, ParameterValue, DataType FROM tbl_ConfigurationParameters' LANGUAGE sql;

CREATE OR REPLACE FUNCTION stp_GetInstrumentMaster()
	RETURNS TABLE (Token integer, InstrumentNameId integer, BasePrice double precision)
	AS 'SELECT Token, InstrumentNameId, BasePrice FROM tbl_InstrumentMaster' LANGUAGE sql;

CREATE OR REPLACE FUNCTION stp_GetBroadcastIntervalMapping()
	RETURNS TABLE (InstrumentNameId integer, IntervalSeconds integer)
	AS 'SELECT InstrumentNameId, IntervalSeconds FROM tbl_BroadcastIntervalMapping' LANGUAGE sql;
