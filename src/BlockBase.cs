/*
 * Base grid cell; its type field stores the runtime class name for JSON.
 */
using UnityEngine;

public class BlockBase
{
    public string type;
    public string target;

	public BlockBase()
	{
        type = GetType().ToString();
    }

    public virtual string GetLabel()
    {
        return string.Empty;
    }
}
