-- The content chunks of the node @yNodeId in their order.
CREATE PROCEDURE GetNodeChunks
	@yNodeId uniqueidentifier
AS
SET NOCOUNT ON
SELECT OrderNr, Length, ContentType, Content FROM InfoContent WHERE NodeId = @yNodeId ORDER BY OrderNr
