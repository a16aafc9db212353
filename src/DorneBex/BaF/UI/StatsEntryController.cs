using System;
using UnityEngine;
using UnityEngine.UI;

using DorneBex.BaF.Config;

namespace DorneBex.BaF.UI
{
	// =================================================================================================
	// Convenience class that implements an entry for the tower stats panel.
	// =================================================================================================
	public class StatsEntryController : MonoBehaviour
	{
		// Properties =====================

		[SerializeField] private GameObject[] m_Stars;			// array containing star game objects
		[SerializeField] private GameObject[] m_HoneyPots;		// array containing honeypot game objects


		protected GameObject m_HoneyPotsRoot;
		protected GameObject m_StarsRoot;

		// attribute name
		protected Text m_NameLabel;

		// value label
		protected Text m_ValueLabel;	// only used if the attribute is not of star type (boolean, etc...)

		// attribute value
		protected float m_FloatValue;
		protected int m_IntValue;

		#region INIT
		
		/// <summary>
		/// Look up child labels and roots.
		/// </summary>
		void OnEnable()
		{
			m_NameLabel = transform.FindChild( "NameLabel" ).GetComponent< Text >();
			m_ValueLabel = transform.FindChild( "ValueLabel" ).GetComponent< Text >();
			m_StarsRoot = transform.FindChild( "Stars" ).gameObject;
			m_HoneyPotsRoot = transform.FindChild( "HoneyPots" ).gameObject;
		}

		/// <summary>
		/// Initialise with tower attribute.
		/// </summary>
		public void Initialise( TowerMetaData.AttributeData in_MetaDataAttribute )
		{
			m_HoneyPotsRoot.SetActive( false );

			m_StarsRoot.SetActive( !in_MetaDataAttribute.isDiscreteValue ); // enable based on attribute type
			m_ValueLabel.gameObject.SetActive( in_MetaDataAttribute.isDiscreteValue ); // enable based on attribute type
			
			string strLocalisationTermName = string.Empty;

			switch ( in_MetaDataAttribute.type )
			{
				case TowerMetaData.AttributeData.Type.Range: 		 strLocalisationTermName = "Help/TowerAttributes/Range";		break;
				case TowerMetaData.AttributeData.Type.Damage: 		 strLocalisationTermName = "Help/TowerAttributes/Damage";		break;
				case TowerMetaData.AttributeData.Type.FireRate: 	 strLocalisationTermName = "Help/TowerAttributes/FireRate"; 	break;
				case TowerMetaData.AttributeData.Type.DamageRadius:  strLocalisationTermName = "Help/TowerAttributes/DamageRadius"; break;
				case TowerMetaData.AttributeData.Type.DamageDuration:strLocalisationTermName = "Help/TowerAttributes/DamageDuration";break;
				case TowerMetaData.AttributeData.Type.DamageOverTime:strLocalisationTermName = "Help/TowerAttributes/DamageOverTime";break;
				case TowerMetaData.AttributeData.Type.SlowDown: 	 strLocalisationTermName = "Help/TowerAttributes/SlowDown";	 	break;
				case TowerMetaData.AttributeData.Type.Poison: 		 strLocalisationTermName = "Help/TowerAttributes/Poison";		break;
				case TowerMetaData.AttributeData.Type.Fire: 		 strLocalisationTermName = "Help/TowerAttributes/Fire";			break;
				case TowerMetaData.AttributeData.Type.DamageBoost: 	 strLocalisationTermName = "Help/TowerAttributes/DamageBoost";	break;
				case TowerMetaData.AttributeData.Type.RangeBoost: 	 strLocalisationTermName = "Help/TowerAttributes/RangeBoost";	break;
				case TowerMetaData.AttributeData.Type.EffectDuration:strLocalisationTermName = "Help/TowerAttributes/EffectDuration";break;
				case TowerMetaData.AttributeData.Type.Stun: 		 strLocalisationTermName = "Help/TowerAttributes/Stun"; 	 	break;
			}

			m_NameLabel.text = I2.Loc.LocalizationManager.GetTermTranslation( strLocalisationTermName ) + ":";
						
			if ( !in_MetaDataAttribute.isDiscreteValue )
			{
				// loop through star array - enable/disable
				for ( int iIndex = 0 ; iIndex < m_Stars.Length ; iIndex ++ )
				{
					m_Stars[ iIndex ].SetActive( iIndex < in_MetaDataAttribute.iValue ); // integer values are also set.
				}
			}
			else
			{
				if ( in_MetaDataAttribute.iValue != 0 ) // if integer value then 
				{
					m_ValueLabel.text = in_MetaDataAttribute.iValue.ToString() + in_MetaDataAttribute.unitString;
				}
				else
				{
					m_ValueLabel.text = in_MetaDataAttribute.fValue.ToString( "F1" ) + in_MetaDataAttribute.unitString;
				}
			}
		}

		/// <summary>
		/// Initialise with enemy attribute.
		/// </summary>
		public void Initialise( EnemyMetaData.AttributeData in_MetaDataAttribute )
		{
			m_HoneyPotsRoot.SetActive( false );

			m_StarsRoot.SetActive( !in_MetaDataAttribute.isDiscreteValue ); // enable based on attribute type
			m_ValueLabel.gameObject.SetActive( in_MetaDataAttribute.isDiscreteValue ); // enable based on attribute type
			
			string strLocalisationTermName = string.Empty;

			switch ( in_MetaDataAttribute.type )
			{
				case EnemyMetaData.AttributeData.Type.Speed: 		strLocalisationTermName = "Help/EnemyAttributes/Speed";		break;
				case EnemyMetaData.AttributeData.Type.HealthPoints: strLocalisationTermName = "Help/EnemyAttributes/Healthpoints";	 	break;
				case EnemyMetaData.AttributeData.Type.StealAmount: 	strLocalisationTermName = "Help/EnemyAttributes/Steals"; 	break;
			}

			m_NameLabel.text = I2.Loc.LocalizationManager.GetTermTranslation( strLocalisationTermName ) + ":";
						
			if ( !in_MetaDataAttribute.isDiscreteValue )
			{
				// loop through star array - enable/disable
				for ( int iIndex = 0 ; iIndex < m_Stars.Length ; iIndex ++ )
				{
					m_Stars[ iIndex ].SetActive( iIndex < in_MetaDataAttribute.iValue ); // integer values are also set.
				}
			}
			else
			{
				// steal amount is shown as honey pots instead of a value label
				if ( in_MetaDataAttribute.type == EnemyMetaData.AttributeData.Type.StealAmount )
				{
					m_ValueLabel.gameObject.SetActive( false ); 
					m_HoneyPotsRoot.SetActive( true );

					// loop through honey pot array - show as many pots as the enemy steals
					for ( int iIndex = 0 ; iIndex < m_HoneyPots.Length ; iIndex ++ )
					{
						m_HoneyPots[ iIndex ].SetActive( iIndex < in_MetaDataAttribute.iValue ); // integer values are also set.
					}
				}
				else
				{
					if ( in_MetaDataAttribute.iValue != 0 ) // if integer value then 
					{
						m_ValueLabel.text = in_MetaDataAttribute.iValue.ToString() + in_MetaDataAttribute.unitString;
					}
					else
					{
						m_ValueLabel.text = in_MetaDataAttribute.fValue.ToString( "F1" ) + in_MetaDataAttribute.unitString;
					}
				}
			}
		}

		#endregion

		#region GETTERS



		public Text nameLabel
		{
			get { return m_NameLabel; }
		}

		public Text valueLabel
		{
			get { return m_ValueLabel; }
		}

		#endregion

	}
}
