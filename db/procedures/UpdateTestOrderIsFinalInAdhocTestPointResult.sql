-- SQLite body of the SQL Server procedure UpdateTestOrderIsFinalInAdhocTestPointResult (run by
-- 005's ProcedureCommand). Called after a measurement is added to an ad hoc result (011
-- Results.AddAdhocTestPointResult, ResultManager) with @AdhocResultId, and without it by the
-- import (every ad hoc result). It reads nothing.
-- Its counterpart numbers a result's measurements (TestOrder, IsFinal); AdhocTestPointResult, as
-- the code's entity has it, holds neither column, so there is nothing to set here.
SELECT @AdhocResultId WHERE 0;
