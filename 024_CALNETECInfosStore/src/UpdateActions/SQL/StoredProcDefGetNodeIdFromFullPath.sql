-- The id of the node with the full path @yRelativePath (from the root) and the id of its parent;
-- @ReturnId is NULL when there is no such node.
CREATE PROCEDURE GetNodeIdFromFullPath
	@yRelativePath varchar(4000),
	@ySeparationChar varchar(10),
	@ReturnId uniqueidentifier OUTPUT,
	@ReturnParentId uniqueidentifier OUTPUT
AS
SET NOCOUNT ON
EXEC InternGetNodeIdFromFullPath NULL, @yRelativePath, @ySeparationChar, @ReturnId OUTPUT, @ReturnParentId OUTPUT
