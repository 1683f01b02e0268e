-- The id of the child node @ySubNodeName below @yParentID (NULL: below the root), NULL when there is none.
CREATE PROCEDURE GetSubNodeIdFromName
	@yParentID uniqueidentifier,
	@ySubNodeName varchar(100),
	@ResultSubNodeID uniqueidentifier OUTPUT
AS
SET NOCOUNT ON
SET @ResultSubNodeID = NULL
IF @yParentID IS NULL
	SELECT TOP 1 @ResultSubNodeID = InfoID FROM InfoStructure WHERE ParentID IS NULL AND Name = @ySubNodeName ORDER BY CntLong
ELSE
	SELECT TOP 1 @ResultSubNodeID = InfoID FROM InfoStructure WHERE ParentID = @yParentID AND Name = @ySubNodeName ORDER BY CntLong
