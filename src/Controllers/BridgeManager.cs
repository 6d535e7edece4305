/*
 * Keeps a stack of inactive bridges for reuse. getBridgeControllerFromPool pops the most recently
 * returned bridge, or instantiates oneBridge when the pool is empty, and places it under
 * waitingCanvas. returnBridgeControllerToPool detaches a bridge from its parent, deactivates it
 * and pushes it back on the stack.
 */
using UnityEngine;
using System.Collections.Generic;

public class BridgeManager : MonoBehaviour {

    public GameObject oneBridge;
    public GameObject waitingCanvas;

    private List<BridgeController> bridgeControllerPool = new List<BridgeController>();

    public BridgeController getBridgeControllerFromPool() {
        if (bridgeControllerPool.Count > 0) {
            BridgeController returnBridgeController = bridgeControllerPool[bridgeControllerPool.Count - 1];
            bridgeControllerPool.RemoveAt(bridgeControllerPool.Count - 1);

            returnBridgeController.gameObject.transform.SetParent(waitingCanvas.transform);
            // SetParent keeps the world transform by default, so the local scale is reset to 1
            // under the canvas.
            returnBridgeController.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            returnBridgeController.setWorkStatus();

            return returnBridgeController;
        } else {
            GameObject one = Instantiate(oneBridge);
            one.transform.SetParent(waitingCanvas.transform);
            one.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            BridgeController returnBridgeController = one.GetComponent<BridgeController>();

            return returnBridgeController;
        }
    }
    public void returnBridgeControllerToPool(BridgeController bridgeCtrlToReturn) {
        // Passing null makes the bridge a scene root until it is taken from the pool again.
        bridgeCtrlToReturn.gameObject.transform.SetParent(null);
        bridgeCtrlToReturn.setPoolStatus();
        bridgeControllerPool.Add(bridgeCtrlToReturn);
    }

}
