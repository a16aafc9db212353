/*
 * Base component for one shop entry, holding inspector references to its icon, description and
 * price labels. Unity's Start calls the subclass's Initialise once, and each subclass must also
 * supply OnClicked as its response to a click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using DorneBex;
using DorneBex.BaF.Audio;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;


using I2.Loc;

namespace DorneBex.BaF.UI
{
    public abstract class AbstractShopItemController : MonoBehaviour
    {
        [SerializeField]
		protected Image			m_Icon;

		[SerializeField]
		protected Text 			m_DescriptionLabel;

		[SerializeField]
		protected Text 			m_PriceLabel;



		protected abstract void	Initialise();

        public abstract void    OnClicked();



        private void Start()
        {
            Initialise();
        }
    }
}
