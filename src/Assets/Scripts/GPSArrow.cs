/*
 * Each physics step, turns this object to face a target set through SetTarget. In tutorial or free
 * ride the object is switched off instead.
 */
using System;
using UnityEngine;

public class GPSArrow : MonoBehaviour
{
    [SerializeField]
    private float RotY;

    private bool _isEnabled;
    private Transform _target;

    /// <summary>
    /// Sets the target.
    /// </summary>
    /// <param name="target">Target.</param>
    public void SetTarget(Transform target)
    {
        if (target == null)
        {
            throw new ArgumentNullException("target");
        }

        _target = target;
    }

    private void Awake()
    {
        if (GameData.instance.IsTutorial || GameData.instance.gameState == GameData.GameState.FreeRide)
        {
            // _isEnabled stays false, and the deactivated object gets no further FixedUpdate
            // calls.
            gameObject.SetActive(false);
            return;
        }

        _isEnabled = true;
    }

    private void FixedUpdate()
    {
        if (_target == null || !_isEnabled)
        {
            return;
        }

        // The aim point's height is replaced by RotY, so the target's own elevation is ignored.
        transform.LookAt(new Vector3(_target.position.x, RotY, _target.position.z));
    }
}
