/*
 * Declares subclasses of HeroObject that add no members; each inherits the animator, attack point
 * and skill effect prefab fields. A prefab can therefore carry its own component type while
 * HeroBase.SetSlot handles every one of them as a HeroObject.
 */
using UnityEngine;
using Spine.Unity;

public class HeroS4 : HeroObject
{

}

public class HeroS5 : HeroObject
{
    
}

public class HeroS14 : HeroObject
{
   
}

public class HeroS15: HeroObject
{
    
}

public class HeroS19 : HeroObject
{
   
}

public class HeroS22 : HeroObject
{
   
}

public class HeroS23 : HeroObject
{

}

public class HeroS25 : HeroObject
{

}

public class HeroS26 : HeroObject
{

}

public class HeroS27 : HeroObject
{

}

public class HeroS28 : HeroObject
{

}

public class HeroS29 : HeroObject
{
    
}

public class HeroS30 : HeroObject
{

}

public class HeroS31 : HeroObject
{
   
}

public class HeroS32 : HeroObject
{
    
}

public class HeroS33 : HeroObject
{
    
}

public class HeroS34 : HeroObject
{
    
}

public class HeroS35 : HeroObject
{
    
}

public class HeroS36 : HeroObject
{
    
}

public class HeroS37 : HeroObject
{
    
}
