/*
 * Shows a health value as a scaled bar, a shader strength and a rounded text label. Start gives
 * the image its own material, and each SetHealth call pushes health divided by max HP to every
 * assigned target. SetMaxHp only stores the divisor, so it takes effect on the next SetHealth.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public SpriteRenderer GreenBar;
    public RectTransform greenBarUI;
	public TextMeshProUGUI label;
    public Image uiImage;

    public bool animateMaterial;
	
	private float _healthValue    = 100f;
	private float _maxHp          = 100f;
	
    public float maxScale = 1;
    // Start is called before the first frame update
    void Start()
    {
        if(uiImage != null)
        {
            // Copying the material keeps later _Strength changes from affecting other images that
            // share the original.
            var mat = Instantiate(uiImage.material);
            mat.SetFloat("_Strength", 1f);
            uiImage.material = mat;
        }
		
        if(label != null)
            label.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
	

	public void SetHealth(float aValue)
	{
        _healthValue = aValue;
        
        var healthPercentage = _healthValue / _maxHp;

        // The ratio is clamped only below, so 150 health of 100 max gives 1.5 and a bar 1.5 times
        // maxScale wide.
        if (healthPercentage < 0f) healthPercentage = 0;
        if (GreenBar != null)
		    GreenBar.transform.localScale = new Vector3(healthPercentage * maxScale, 1, 1);


        if (greenBarUI != null)
            greenBarUI.transform.localScale = new Vector3(healthPercentage * maxScale, 1, 1);

        if (uiImage != null)
        {
            var tempMat = uiImage.material;
            tempMat.SetFloat("_Strength", healthPercentage);
            uiImage.material = tempMat;
        }

		if(label != null)
			label.text = Mathf.RoundToInt(_healthValue).ToString();
	}
	
	public void SetMaxHp(float max)
	{
		_maxHp = max;
	}
}
