namespace Delta.ContentSystem
{
	/// <summary>
	/// Kind of a content entry, as named by the Type attribute in the content index. ContentMapper
	/// indexes by value, so the values run from 0 without gaps.
	/// </summary>
	public enum ContentType
	{
		Image,
		Sound,
		Music,
		Video,
		Shader,
		Mesh,
		Level,
		Xml,
	}
}
