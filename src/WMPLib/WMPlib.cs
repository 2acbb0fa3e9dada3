using System.Runtime.InteropServices;
namespace WMPLib
{
  //
  // Résumé :
  //     Représente les valeurs possibles pour la propriété s.
  [TypeIdentifier("6bf52a50-394a-11d3-b153-00c04f79faa6", "WMPLib.WMPPlayState")]
  public enum WMPPlayState
  {
    //
    // Résumé :
    //     Non défini.
    wmppsUndefined = 0,
    //
    // Résumé :
    //     Arrêté.
    wmppsStopped = 1,
    //
    // Résumé :
    //     En pause.
    wmppsPaused = 2,
    //
    // Résumé :
    //     Lecture.
    wmppsPlaying = 3,
    //
    // Résumé :
    //     Avance rapide.
    wmppsScanForward = 4,
    //
    // Résumé :
    //     Retour.
    wmppsScanReverse = 5,
    //
    // Résumé :
    //     Mise en mémoire tampon.
    wmppsBuffering = 6,
    //
    // Résumé :
    //     En attente.
    wmppsWaiting = 7,
    //
    // Résumé :
    //     Fin de média.
    wmppsMediaEnded = 8,
    //
    // Résumé :
    //     Transition.
    wmppsTransitioning = 9,
    //
    // Résumé :
    //     Prêt.
    wmppsReady = 10,
    //
    // Résumé :
    //     Reconnexion.
    wmppsReconnecting = 11,
    //
    // Résumé :
    //     Limite du paramètre de vérification.
    wmppsLast = 12
  }

  //
  // Résumé :
  //     Se produit lorsque le Structs et les classes.PlayState changements de propriété
  //     des contrôles.
  //
  // Paramètres :
  //   newState:
  //     Le nouveau état. Pour obtenir la liste des valeurs possibles, consultez Structs
  //     et les classes.
  [TypeIdentifier("6bf52a50-394a-11d3-b153-00c04f79faa6", "WMPLib._WMPOCXEvents_PlayStateChangeEventHandler")]
  public delegate void _WMPOCXEvents_PlayStateChangeEventHandler([In] int NewState);
}
