/*
 * Flies the player plane along Z each physics step while Vivo is true, steering its Rigidbody
 * velocity on X and Y from the Horizontal and Vertical input axes divided by the GameManager's
 * sensibilidade. The visual Modelo is banked and pitched toward inspector-set angles apart from
 * the body's motion. A trigger at an arc's centre awards random money, while touching an arc or
 * obstacle halts flight and turns on gravity. Once the crash timer passes five seconds, GameOver
 * restores flight and calls the GameManager's Atualizar.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Aviao_Behaviour : MonoBehaviour
{


    [Header("Configurações do Avião")] 
    public string nomeDoAviao;
    public int Multiplicador = 1;
    public float aceleração = 5;
    public bool Vivo = true;
    
    [Header("Componentes")]
    public Transform Modelo;
    public Rigidbody rb;
    
    private float rotationX;
    
    [Space(15)]
    public float rotationX_Cima;
    [Space(15)]
    public float rotationX_Baixo;
    [Space(15)]
    public float E_rotationZ;
    [Space(15)]
    public float D_rotationZ;
    
    public Animator animator;
    private float zRotation;

    public float cronometro;
    private GameManager gameManager;
    public TrailRenderer Rastro_01;
    public TrailRenderer Rastro_02;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        gameManager = FindObjectOfType<GameManager>();
        
        
    }

    private void FixedUpdate() 
    {
        if (Vivo)
        {
            if (aceleração < 30)
            {
                // Growth shrinks as speed rises, for example with a 0.02 step: at 5 it adds 0.002,
                // at 20 only 0.0005.
                aceleração += Time.deltaTime / (aceleração * 2);
            }


            Vector3 vectorRB = rb.velocity;
            
            
            // Past 6.5 either way the plane is snapped to 6.49 and input on that axis is skipped
            // this step, keeping its current velocity.
            if (transform.position.x < -6.5f)
            {
                
                transform.position = new Vector3(-6.49f, transform.position.y, transform.position.z);
               
            }
          else if (transform.position.x > 6.5f)
            {
                
                transform.position = new Vector3(6.49f, transform.position.y, transform.position.z);
               
            }
          
            else 
            {
                // Input is inverted and added to the existing velocity, so holding a direction
                // keeps building speed; axis 1 with sensibilidade 10 adds -0.1 per step.
                vectorRB.x += (CrossPlatformInputManager.GetAxis("Horizontal") / gameManager.sensibilidade) * - 1;
            }


            // Banks toward E_rotationZ or D_rotationZ with deltaTime as the Lerp factor, easing
            // back to level without input; the current X angle is reused to keep pitch.
            if (CrossPlatformInputManager.GetAxis("Horizontal") < 0)
            {
             
               Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(Modelo.rotation.eulerAngles.x, 0, E_rotationZ),
                    Time.deltaTime);
            }
            
            else if (CrossPlatformInputManager.GetAxis("Horizontal") > 0)
            {

                Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(Modelo.rotation.eulerAngles.x, 0, D_rotationZ),
                    Time.deltaTime);

            }
            
            else {
                Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(Modelo.rotation.eulerAngles.x, 0, 0), Time.deltaTime);
            }


            if (transform.position.y < -6.5f)
            {
                
                transform.position = new Vector3(transform.position.x, -6.49f, transform.position.z);
            } else if (transform.position.y > 6.5f)
            {
                transform.position = new Vector3(transform.position.x, 6.49f, transform.position.z);
            }
            else 
            {
                vectorRB.y += (CrossPlatformInputManager.GetAxis("Vertical") / gameManager.sensibilidade) * - 1;
            }



            
            // Pitch works the same way toward rotationX_Baixo or rotationX_Cima, reusing the Z
            // bank just set.
            if (CrossPlatformInputManager.GetAxis("Vertical") < 0)
            {
            
              
                Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(rotationX_Baixo, 0, Modelo.rotation.eulerAngles.z),
                    Time.deltaTime);
                
            }
          else if (CrossPlatformInputManager.GetAxis("Vertical") > 0)
            {
                
               
                Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(rotationX_Cima, 0, Modelo.rotation.eulerAngles.z),
                    Time.deltaTime);
            }
          
          
          else {
              Modelo.rotation = Quaternion.Lerp(Modelo.rotation, Quaternion.Euler(0, 0, Modelo.rotation.eulerAngles.z), Time.deltaTime);
          }

          // Forward speed is overwritten rather than added, so Z velocity equals aceleração while
          // flying.
          vectorRB.z = aceleração;

           
            
            rb.velocity = vectorRB;
           
        }
        else
        {
            // While crashed, the model is held nose-down at X 90 and spun about Z at 150 degrees
            // per second.
            zRotation += Time.deltaTime * 150;
            Modelo.localEulerAngles = new Vector3(90, Modelo.rotation.y, Modelo.rotation.z + zRotation);
            
            cronometro += Time.deltaTime;
            if (cronometro > 5)
            {
                GameOver();
            }
        }
    }
    

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("CentroArco")) {
            // The integer Random.Range excludes its maximum, so rewards run from 50 to 149.
            int dinheiroGanho = Random.Range(50, 150);
            gameManager.AdicionarDinheiro(dinheiroGanho);
            animator.SetTrigger("360");
        }

        if (other.CompareTag("Arco") || other.CompareTag("Obstaculo"))
        {
           
            gameManager.SoundPerdeu();
            
            // Zeroing speed and enabling gravity lets the body fall while the crash branch of
            // FixedUpdate runs.
            aceleração = 0;
            Vivo = false;
            rb.useGravity = true;
         
           
        }
        
        
    }
    

    /// <summary>
    /// Restores the starting speed of 5 and gravity-free flight before asking the GameManager to
    /// refresh.
    /// </summary>
    public void GameOver()
    {
        aceleração = 5;
        Vivo = true;
        rb.useGravity = false;
        gameManager.Atualizar();
    }
}
