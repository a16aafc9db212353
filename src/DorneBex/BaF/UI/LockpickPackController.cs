/*
 * Displays one lockpick offer, taking its caption, amount and price from serialized fields in
 * Start. Other code reads the amount and price through the properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LockpickPackController : MonoBehaviour
	{
		[SerializeField]
		private Text m_CaptionLabel;
		[SerializeField]
		private Text m_AmountLabel;
		[SerializeField]
		private Text m_PriceLabel;
		[SerializeField]
		private string m_Caption;
		[SerializeField]
		private int m_Amount;
		[SerializeField]
		private int m_Price;
	
		public int amount { get { return m_Amount; } }
		public int price { get { return m_Price; } }
		
		/// <summary>
		/// Reads and writes the label text directly, not m_Caption. A value set before Start runs
		/// is overwritten with m_Caption when Start runs.
		/// </summary>
		public string caption 
		{
			get { return m_CaptionLabel.text; }
			set { m_CaptionLabel.text = value; }
		}
		
		private void Start()
		{
			m_CaptionLabel.text = m_Caption;
			m_AmountLabel.text = m_Amount + "x";
			m_PriceLabel.text = m_Price.ToString();
		}
	}
}
