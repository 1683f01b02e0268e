-- The child nodes of @yParentId (NULL: the nodes at the root), in the order they were made.
CREATE PROCEDURE ListMySubNodes
	@yParentId uniqueidentifier
AS
SET NOCOUNT ON
IF @yParentId IS NULL
	SELECT InfoID, Name, ParentID, Created, Changed FROM InfoStructure WHERE ParentID IS NULL ORDER BY CntLong
ELSE
	SELECT InfoID, Name, ParentID, Created, Changed FROM InfoStructure WHERE ParentID = @yParentId ORDER BY CntLong
