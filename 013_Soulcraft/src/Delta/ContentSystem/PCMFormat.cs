namespace Delta.ContentSystem
{
	/// <summary>
	/// Audio format code of a RIFF wave file header, with the numbers the header uses.
	/// </summary>
	public enum PCMFormat : short
	{
		PCM = 1,
		MS_ADPCM = 2,
	}
}
