/*
 * Fades a background image in. Show resets alpha to zero and activates the image, and Update then
 * raises alpha by SpeedAlpha per second until it reaches the alpha of Color. Hide only deactivates
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubstrateUI : MonoBehaviour
{
    public RawImage Img;
    public Color Color;

    const float _alphaMin = 0f;
    private float _alphaMax = 0.7f;
    float _currAlpha;

    public float SpeedAlpha = 2f;

    bool _showAnimGoing;

    void Awake()
    {
        // The target alpha comes from the inspector Color and replaces the 0.7 default. With alpha
        // 0.7 and SpeedAlpha 2, the fade lasts 0.35 seconds.
        _alphaMax = Color.a;
        _currAlpha = _alphaMin;
    }

    void Start()
    {
        
    }
	
    void UpdateAlpha()
    {
        Img.color = new Color(Color.r, Color.g, Color.b, _currAlpha);
    }

    public void Show()
    {
        _currAlpha = _alphaMin;
        UpdateAlpha();
        this.gameObject.SetActive(true);

        _showAnimGoing = true;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!_showAnimGoing) { return; }

        _currAlpha += SpeedAlpha * Time.deltaTime;
        if (_currAlpha >= _alphaMax)
        {
            _currAlpha = _alphaMax;
            _showAnimGoing = false;
        }

        UpdateAlpha();
    }
}
