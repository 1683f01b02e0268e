-- The content chunks, in their order, of the node with the full path @yRelativePath.
CREATE PROCEDURE GetNodeChunksFromFullPath
	@yRelativePath varchar(4000),
	@ySeparationChar varchar(10)
AS
SET NOCOUNT ON
DECLARE @nodeId uniqueidentifier
DECLARE @parentId uniqueidentifier
EXEC InternGetNodeIdFromFullPath NULL, @yRelativePath, @ySeparationChar, @nodeId OUTPUT, @parentId OUTPUT
SELECT OrderNr, Length, ContentType, Content FROM InfoContent WHERE NodeId = @nodeId ORDER BY OrderNr
