/*
 * A CustomState holding two actions, one for entering and one for exiting, with no logic of its
 * own.
 */
using QFramework;
using UnityEngine;

public class VfState : CustomState {
    public IAction enterAct;
    public IAction exitAct;

}
