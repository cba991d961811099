using System;

[Serializable]
public class Interpolation
{
    public Interpolation Clone(object context)
    {
        throw new NotImplementedException();
    }
}
