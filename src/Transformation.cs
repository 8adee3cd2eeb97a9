/*
 * Swaps the player between a living character and a vehicle, each with its own canvas. Each swap
 * moves the newly shown character to the hidden one's position, copies only the yaw while keeping
 * its own pitch and roll, toggles the objects, and plays a full-screen transition movie by name.
 */
using UnityEngine;
using UnityEngine.Video;

public class Transformation : MonoBehaviour
{
    public string AnimalToVehicleVideoName;
    public string VehicleToAnimalVideoName;

    public GameObject canvasLiving, canvasVehicle, characterLiving, characterVehicle;

    VideoPlayer toVehicleVP;
    VideoPlayer toLivingVP;
    bool startedPlaying;

    void Awake()
    {
       
        
    }
    public void ClickToTranformToLiving()
    {

        characterLiving.transform.position = characterVehicle.transform.position;
        // Only the y angle is taken from the vehicle, so a tilted vehicle does not tilt the
        // character.
        characterLiving.transform.rotation = Quaternion.Euler(new Vector3(characterLiving.transform.eulerAngles.x, characterVehicle.transform.eulerAngles.y, characterLiving.transform.eulerAngles.z));

        canvasVehicle.SetActive(false);
        characterVehicle.SetActive(false);
        canvasLiving.SetActive(true);
        characterLiving.SetActive(true);
        PlayVideo(VehicleToAnimalVideoName);

    }

    void PlayVideo(string videoName)
    {
        // Handheld.PlayFullScreenMovie is a handheld-device call; the Hidden mode shows no
        // playback controls.
        Handheld.PlayFullScreenMovie(videoName, Color.black, FullScreenMovieControlMode.Hidden);
    }

    public void ClickToTransformToVehicle()
    {

        characterVehicle.transform.position = characterLiving.transform.position;
        characterVehicle.transform.rotation = Quaternion.Euler(new Vector3(characterVehicle.transform.eulerAngles.x, characterLiving.transform.eulerAngles.y, characterVehicle.transform.eulerAngles.z));

        characterLiving.SetActive(false);
        canvasLiving.SetActive(false);
        characterVehicle.SetActive(true);
        canvasVehicle.SetActive(true);
        PlayVideo(AnimalToVehicleVideoName);

    }
}
