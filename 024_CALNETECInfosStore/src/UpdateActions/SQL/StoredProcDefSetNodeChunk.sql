-- Writes chunk @yOrderNr of the node @yNodeId: the row of that number is updated, or added under
-- @yContentId when there is none. @RowsChanged gets the number of rows written.
CREATE PROCEDURE SetNodeChunk
	@yContentId uniqueidentifier,
	@yNodeId uniqueidentifier,
	@yOrderNr bigint,
	@yLength int,
	@yContentType int,
	@yContent image,
	@RowsChanged bigint OUTPUT
AS
SET NOCOUNT ON
UPDATE InfoContent SET Content = @yContent, Length = @yLength, ContentType = @yContentType
	WHERE NodeId = @yNodeId AND OrderNr = @yOrderNr
SET @RowsChanged = @@ROWCOUNT
IF @RowsChanged = 0
BEGIN
	INSERT INTO InfoContent (ContentId, NodeId, OrderNr, Length, Content, ContentType)
		VALUES (@yContentId, @yNodeId, @yOrderNr, @yLength, @yContent, @yContentType)
	SET @RowsChanged = @@ROWCOUNT
END
