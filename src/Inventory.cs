/// <summary>
/// Holds an inventory entry's id, prop type and star count, each set by the constructor and
/// changeable later through its property.
/// </summary>
public class Inventory
{
	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public int PropType
	{
		get
		{
			return this.propType;
		}
		set
		{
			this.propType = value;
		}
	}

	public int Star
	{
		get
		{
			return this.star;
		}
		set
		{
			this.star = value;
		}
	}

	public Inventory(int id, int propType, int star)
	{
		this.Id = id;
		this.PropType = propType;
		this.Star = star;
	}

	private int id;

	private int propType;

	private int star;
}
