/*
 * Base for AI actions, caching the component's Transform on first access through trans.
 */
using UnityEngine;

public abstract class AI_Action : MonoBehaviour {
    Transform _trans;
    protected Transform trans
    {
        get
        {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

}
