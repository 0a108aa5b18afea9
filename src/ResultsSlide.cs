/*
 * Fills one row of a race results table. SetInfo writes all five labels and swaps between the
 * normal and selected backgrounds. It tints every label except the position with either the normal
 * or the selected colour. Each call overwrites whatever colour those labels had before.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class ResultsSlide : MonoBehaviour {

	public TextMeshProUGUI positionLabel;
	public TextMeshProUGUI playerNameLabel;
	public TextMeshProUGUI carNameLabel;
	public TextMeshProUGUI fastestLapLabel;
	public TextMeshProUGUI totalTimeLabel;
	public GameObject baseNormal;
	public GameObject baseSelected;
	public Color normalColor;
	public Color selectedColor;


	public void SetInfo (string position, string playerName, string carName, string fastestLap, string totalTime, bool selected) {
		positionLabel.text = position;
		playerNameLabel.text = playerName;
		carNameLabel.text = carName;
		fastestLapLabel.text = fastestLap;
		totalTimeLabel.text = totalTime;

		baseNormal.SetActive(!selected);
		baseSelected.SetActive(selected);

		Color color = (!selected)? normalColor: selectedColor;

		playerNameLabel.color = color;
		carNameLabel.color = color;
		fastestLapLabel.color = color;
		totalTimeLabel.color = color;
	}


}
