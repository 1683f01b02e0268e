-- Every node with its parent, the number of its chunks and their bytes, for looking into the store.
CREATE PROCEDURE DebugList
AS
SET NOCOUNT ON
SELECT s.InfoID, s.Name, s.ParentID, s.Created, s.Changed, COUNT(c.ContentId) AS Chunks, SUM(c.Length) AS ByteLen
	FROM InfoStructure s LEFT JOIN InfoContent c ON c.NodeId = s.InfoID
	GROUP BY s.InfoID, s.Name, s.ParentID, s.Created, s.Changed
	ORDER BY s.Name
