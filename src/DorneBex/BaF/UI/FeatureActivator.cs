/*
 * Ties a UI object to one feature's lock state in PersistenceManager. An attached Button is
 * interactable only while the feature is unlocked, and the object can hide itself when the feature
 * is locked or unlocked. A badge made from a prefab marks new content. UpdateState runs on enable
 * and whenever PersistenceManager reports that this feature was locked or unlocked, and a click
 * clears the new-content flag. The persistence subscriptions last from OnEnable to OnDestroy, so a
 * hidden object still hears unlocks, while the click listener is removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class FeatureActivator : MonoBehaviour
	{
		[SerializeField] private FeatureType m_FeatureType;
		[SerializeField] private Image m_NewContentImagePrefab;
		[SerializeField] private RectTransform m_NewContentImageAnchor;
		[SerializeField] private bool m_HideIfLocked;
		[SerializeField] private bool m_HideIfUnlocked;

		private Button m_Button;
		private Image m_NewContentImage;

		private void OnEnable()
		{
			PersistenceManager.OnFeatureLocked -= HandleFeatureLocked;
			PersistenceManager.OnFeatureLocked += HandleFeatureLocked;
			PersistenceManager.OnFeatureUnlocked -= HandleFeatureUnlocked;
			PersistenceManager.OnFeatureUnlocked += HandleFeatureUnlocked;
			PersistenceManager.OnNewFeatureContentAvailable -= HandleNewFeatureContentAvailable;
			PersistenceManager.OnNewFeatureContentAvailable += HandleNewFeatureContentAvailable;

			m_Button = GetComponent<Button>();
			if ( m_Button != null )
			{
				// OnDisable removes this listener, so each enable cycle holds one listener.
				m_Button.onClick.AddListener( OnClicked );
			}

			UpdateState();
		}

		private void OnDestroy()
		{
			PersistenceManager.OnFeatureLocked -= HandleFeatureLocked;
			PersistenceManager.OnFeatureUnlocked -= HandleFeatureUnlocked;
			PersistenceManager.OnNewFeatureContentAvailable -= HandleNewFeatureContentAvailable;
		}

		private void OnDisable()
		{
			if ( m_Button != null )
			{
				m_Button.onClick.RemoveListener( OnClicked );
			}
		}

		private void UpdateState()
		{
			// check if we should be enabled
			bool isUnlocked = PersistenceManager.IsFeatureUnlocked( m_FeatureType );
			if ( m_Button != null )
			{
				m_Button.interactable = isUnlocked;
			}
			if ( m_NewContentImage != null )
			{
				// The badge is hidden first and shown again only when the feature is unlocked and
				// has new content.
				m_NewContentImage.gameObject.SetActive( false ); 
			}
			// The object is activated first and then hidden if a hide flag applies, so a lock
			// change can bring back an object hidden earlier.
			gameObject.SetActive( true ); 
			if ( isUnlocked )
			{
				if( PersistenceManager.IsNewFeatureContentAvailable(m_FeatureType) && m_NewContentImagePrefab != null )
				{
					if( m_NewContentImage == null )
					{
						// The badge is created only once, under the anchor at unit scale and zero
						// offset; later calls only show or hide it.
						m_NewContentImage = Instantiate( m_NewContentImagePrefab );
						m_NewContentImage.transform.SetParent( m_NewContentImageAnchor );
						m_NewContentImage.transform.localScale = Vector3.one;
						m_NewContentImage.transform.localPosition = Vector3.zero;
					}
					else
					{
						m_NewContentImage.gameObject.SetActive( true );
					}
				}
				if (m_HideIfUnlocked)
					gameObject.SetActive( false );
			}
			else if (m_HideIfLocked)
				gameObject.SetActive( false );
		}

		public void OnClicked()
		{
			try
			{
				// Clears the stored flag as well, so the badge stays hidden after the next
				// UpdateState.
				PersistenceManager.SetNewFeatureContentAvailable( m_FeatureType, false );
				if ( m_NewContentImage != null )
				{
					m_NewContentImage.gameObject.SetActive( false ); 
				}
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		private void HandleFeatureLocked( FeatureType in_FeatureType )
		{
			try
			{
				// Lock events for other features are ignored.
				if ( in_FeatureType == m_FeatureType )
				{
					UpdateState();
				}
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		private void HandleFeatureUnlocked( FeatureType in_FeatureType )
		{
			try
			{
				if ( in_FeatureType == m_FeatureType )
				{
					UpdateState();
				}
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception ); 
			}
		}

		private void HandleNewFeatureContentAvailable( FeatureType in_FeatureType, bool in_ContentAvailable )
		{
			try
			{
				// Only an existing badge is toggled; when content becomes available before a badge
				// exists, none is created until UpdateState runs.
				if ( in_FeatureType == m_FeatureType && m_NewContentImage != null )
				{
					m_NewContentImage.gameObject.SetActive( in_ContentAvailable );
				}
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception ); 
			}
		}
	}
}
