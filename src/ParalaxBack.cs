/*
 * Scrolls a two-layer background with the camera. UpdatePosition shifts the object by difX along x
 * while holding y and z at the values Init captured. It also advances two texture offsets, the
 * near one at twice the far layer's rate plus a constant drift. Init must run first, or y and z
 * are pinned to 0.
 */
using UnityEngine;

public class ParalaxBack : MonoBehaviour
{
    public Renderer Renderer;
    public Renderer RendererFar;

    private float _currentOffset;
    private float _currentOffset2;
    
    private float _nativeZ;
    private float _nativeY;

    private float _offsetSpeed = 0.2f;
    private float _offsetSpeed2 = 0.1f;
    private float _moveSpeed = 0.003f;

    private Vector3 _cameraPosition = Vector3.zero;

    public void Init()
    {
        _cameraPosition = this.gameObject.transform.localPosition;

        this._nativeY = this.gameObject.transform.localPosition.y;
        this._nativeZ = this.gameObject.transform.localPosition.z;
    }

    public void UpdatePosition(float x, float difX)
    {
        _cameraPosition = this.gameObject.transform.localPosition;

        var toX = _cameraPosition.x + difX;

        this.gameObject.transform.localPosition = new Vector3(toX, this._nativeY, this._nativeZ); 

        this._currentOffset2 += difX * _offsetSpeed2 * Time.deltaTime;

        // With difX 1 and deltaTime 0.02, the near offset gains 0.004 + 0.00006 and the far one
        // gains 0.002.
        this._currentOffset += (difX * _offsetSpeed) * Time.deltaTime + _moveSpeed * Time.deltaTime;

        Renderer.material.SetTextureOffset("_MainTex", new Vector2(_currentOffset, 0f));
        RendererFar.material.SetTextureOffset("_MainTex", new Vector2(_currentOffset2, 0f));
    }

}
