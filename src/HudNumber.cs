/*
 * Shows a non-negative integer with one digit sprite per child, ones digit first, and hides
 * leading zeros. Awake collects the digits and shows 0. When center is set, the first Update
 * records where the two lowest digits sit, and only after that does SetNum re-center the visible
 * digits.
 */
using UnityEngine;
using System.Collections.Generic;
public class HudNumber : MonoBehaviour
{
	List<tk2dSprite> num;
	int number;
	public bool center;
	public bool dont_need_zeros;
	float dist;
	float px1 = -999;
	float px2 = -999;

	void Awake()
	{
		// This value is never a real number, so the SetNum(0) below is not skipped by its equality
		// check.
		number = -99999;
		int k = 1;
		num = new List<tk2dSprite>();
		// Looks for children named num1, num10, num100 and so on, and adds the ones it finds in
		// that order, so num[0] is the ones digit.
		for (int i = 0; i < 10; i++)
		{
			if (transform.Find ("num" + k))
			{
				num.Add (transform.Find ("num" + k).GetComponent<tk2dSprite> ());
			}
			k *= 10;
		}
		SetNum (0);
		if (center)
		{
			dist = Mathf.Abs(num[0].transform.localPosition.x - num[1].transform.localPosition.x);
		}
	}

	public int GetNum()
	{
		return number;
	}

	public void Update()
	{
		if (px1 == -999 && center)
		{
			px1 = num[0].transform.localPosition.x;
			px2 = num[1].transform.localPosition.x;
			Vector3 v = num[0].transform.localPosition;
			if (number<10)
			{
				v.x = (px1+px2)/2;
			}
			else
			{
				v.x = px1;
			}
			num[0].transform.localPosition = v;
		}
	}

	public void Show(bool s)
	{
		int n = number;
		for (int i=0; i<num.Count; i++)
		{
			if (i>0 && n==0)
			{
				num[i].GetComponent<Renderer>().enabled = false;
			}
			else
			{
				num[i].GetComponent<Renderer>().enabled = s;
			}
			n/=10;
		}
	}

	public void SetNum(Color c)
	{
		for (int i=0; i<num.Count; i++)
		{
			num[i].color = c;
		}
	}

	public void SetNum(int n, Color c)
	{
		for (int i = 0; i < num.Count; i++)
		{
			num[i].color = c;
		}
		if (number == n) return;
		SetNum (n);
	}

	public void SetNum(int n)
	{
		if (number == n) return;
		// A negative value hides every digit and leaves number unchanged.
		if (n<0)
		{
			for (int i = 0; i < num.Count; i++)
			{
				num[i].GetComponent<Renderer>().enabled = false;
			}
			return;
		}
		number = n;
		int m = -1;
		for (int i = 0; i < num.Count; i++)
		{
			if (i > 0 && n==0)
			{
				num[i].GetComponent<Renderer>().enabled = false;
			}
			else
			{
				m++;
				num[i].GetComponent<Renderer>().enabled = true;
				num[i].SetSprite ("number_"+n%10);
			}
			n/=10;
		}
		if (center && px1!=-999)
		{
			// The visible digits span dist*m around zero. For 123, m is 2, so the digits land at
			// dist, 0 and -dist, with the ones digit rightmost.
			float x = dist*m/2;
			for (int i = 0; i < num.Count; i++)
			{
				Vector3 v = num[i].transform.localPosition;
				v.x = x;
				num[i].transform.localPosition = v;
				x -= dist;
			}
		}
	}
}
