using UnityEngine;
using UnityEngine.UI;

//this class was created for instances when things MUST be set up differently for Mobile, so
//this class will let you apply a particular change to objects

public class ActivateOnMobile : SetOnMobile {

    /// <summary>
    /// This subclass's mobile change is to switch the given object on.
    /// </summary>
    public override void Set(GameObject go)
    {
        go.SetActive(true);
    }

}
