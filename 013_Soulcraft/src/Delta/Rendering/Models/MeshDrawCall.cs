using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Models
{
	/// <summary>
	/// A mesh drawing gathered while Mesh.IsGatherMode is on, to be drawn later once per render
	/// pass with Mesh.DrawWithPass.
	/// </summary>
	public class MeshDrawCall
	{
		public readonly Mesh Mesh;
		public readonly Matrix World;
		public readonly Matrix[] BoneMatrices;
		public readonly PreciseColor BlendColor;
		public readonly PreciseColor EmissiveColor;

		public MeshDrawCall(Mesh setMesh, Matrix setWorld, Matrix[] setBoneMatrices, PreciseColor setBlendColor,
			PreciseColor setEmissiveColor)
		{
			Mesh = setMesh;
			World = setWorld;
			BoneMatrices = setBoneMatrices;
			BlendColor = setBlendColor;
			EmissiveColor = setEmissiveColor;
		}
	}
}
