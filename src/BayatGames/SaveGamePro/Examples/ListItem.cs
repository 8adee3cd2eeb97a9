/*
 * Shows one save file as a list row with its name and last write time, and deletes that save on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace BayatGames.SaveGamePro.Examples
{

    public class ListItem : MonoBehaviour
    {

        public Text nameText;
        public Text dateText;
        public FileInfo file;

        private void Start()
        {
            nameText.text = file.Name;
            dateText.text = file.LastWriteTime.ToString();
        }

        public void Delete()
        {
            // Only the file name is passed here, not the full path.
            SaveGame.Delete(file.Name);
            Destroy(gameObject);
        }

    }

}
