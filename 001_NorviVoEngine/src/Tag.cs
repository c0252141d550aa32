/// <summary>
/// Tag object
/// </summary>
[global::System.Serializable]
[global::ProtoBuf.ProtoContract]
public sealed class Tag
{
	/// <summary>
	/// Default constructor
	/// </summary>
	public Tag()
	{
		// A hash of 0 matches no tag unless some tag really hashes to 0.
		this.hash = 0;
		// Converts 0 to false, so a new tag is a plain requirement, not a banishment.
		this.inverse = global::System.Convert.ToBoolean( 0 );
	}

	/// <summary>
	/// [Default value: 0]
	/// </summary>
	[global::ProtoBuf.ProtoMember(1)]
	public int hash { get; set; }

	/// <summary>
	/// [Default value: "False"]
	/// </summary>
	[global::ProtoBuf.ProtoMember(2)]
	public bool inverse { get; set; }
}
